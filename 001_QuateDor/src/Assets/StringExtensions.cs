/*
 * Adds a comparison-aware Contains that returns false for a null substring or an undefined
 * StringComparison.
 */
using System;

namespace Assets {
	public static class StringExtensions {

		public static bool Contains(this String str, String substring,
									StringComparison comp) {
			if(substring == null)
				return false;
			if(!Enum.IsDefined(typeof(StringComparison), comp))
				return false;
			return str.IndexOf(substring, comp) >= 0;
		}

	}
}
