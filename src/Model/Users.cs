/*
 * SQLite table whose rows hold nothing but a string primary key, Id.
 */
using Newtonsoft.Json;
using SQLite;

namespace Mobile.Press.Model
{
    public class Users
    {
		[PrimaryKey]
		public string Id { get; set; }
	}
}
