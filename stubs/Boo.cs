// Stand-in for Boo's runtime helpers, not the real Boo library: only what the game's scripts call.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, object rhs) => lhs + rhs;

		public static int UnboxInt32(object value) => Convert.ToInt32(value);
	}
}
