/*
 * Announcement row stored in SQLite and keyed by Id, with a required Title. Unlike Actualites, its
 * date is nullable and it has no image link.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace Mobile.Press.Model
{
    public class Annonces
    {
		[PrimaryKey]
		public int Id { get; set; }
		[NotNull]
		public string Title { get; set; }
		public string Description { get; set; }
		public string Detail { get; set; }
		public DateTime? Date_Ac { get; set; }

		public string Url { get; set; }

		public string Lan { get; set; }

		internal string url;
	}
}
