/*
 * Attribute that carries a display name, set through the constructor and read-only outside the
 * class.
 */
using System;

namespace Dralenix.App.Services
{
	public class DisplayAttribute : System.Attribute
	{
		public string Name { get; private set; }

		public DisplayAttribute(string name)
		{
			this.Name = name;
		}
		
	}
}
