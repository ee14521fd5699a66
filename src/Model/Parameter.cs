/*
 * SQLite settings row keyed by Id, holding a required Langue and a Notif flag.
 */
using SQLite;

namespace Mobile.Press.Model
{
	public class Parameter
	{
		[PrimaryKey]
		public int Id { get; set; }
		[NotNull]
		public string Langue { get; set; }
		public bool Notif { get; set; }
	}
}
