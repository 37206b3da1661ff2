/*
 * Reports whether a collection is non-null and holds at least one element.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dralenix.App.Services.Extensions
{
	public static class ICollectionExtensions
	{
		public static bool HasItems<T>(this ICollection<T> list)
		{
			return list != null && list.Any();
		}
	}
}
