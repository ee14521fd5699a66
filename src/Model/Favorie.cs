/*
 * SQLite row keyed by Id that pairs an IdFavorie with a TypeFavorie.
 */
using SQLite;

namespace Mobile.Press.Model
{
	public class Favorie
	{
		[PrimaryKey]
		public int Id { get; set; }
		[NotNull]
		public int IdFavorie { get; set; }

		public string TypeFavorie { get; set; }
	}
}
