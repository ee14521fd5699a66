/*
 * Video record with lowercase property names. Unlike the other models, it carries no SQLite
 * attributes.
 */
using System;

namespace Mobile.Press.Model
{
    public class Videos
    {
		public int id { get; set; }
		public string Title { get; set; }
		public string urlvideo { get; set; }
		public DateTime? date_v { get; set; }
		public string url { get; set; }
		public string langue { get; set; }
	}
}
