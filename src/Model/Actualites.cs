/*
 * News row stored in SQLite and keyed by Id. It holds a required Title, a description, an image
 * link, a date, a post link, a Detail text and a Lan value.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace Mobile.Press.Model
{
    public class Actualites
    {
		[PrimaryKey]
		public int Id { get; set; }
		[NotNull]
		public string Title { get; set; }
		public string Description { get; set; }
		public string ImageUrl { get; set; }
		public DateTime Date_Ac { get; set; }

		public string UrlPost { get; set; }

		public string Detail { get; set; }

		public string Lan { get; set; }
	}
}
