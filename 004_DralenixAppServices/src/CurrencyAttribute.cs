/*
 * Marker attribute with no data; applying it to a member is its whole signal.
 */
using System;

namespace Dralenix.App.Services
{
	public class CurrencyAttribute : System.Attribute
	{
		public CurrencyAttribute()
		{
			
		}
	}
}
