// Stand-in for Boo's runtime: the converted scripts import Boo.Lang.Runtime but call nothing in
// it, so one empty type makes the namespace.
namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
	}
}
