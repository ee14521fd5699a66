/*
 * Menu entry with a title, an icon, a page Type to open, a selection flag and a link flag.
 */
using System;

namespace Mobile.Press.Model
{
    public class Menu: ObservableProperty
    {
		public string Title { get; set; }
		public string Icon { get; set; }
		public Type TargetType { get; set; }
		public bool Selected { get; set; }
		public bool IsLink { get; set; }
	}
}
