// Stand-in for the Prime31 plugin core: Prime31.Utils.logObject, P31Error, and the namespaces
// P31RestKit and P31.ExtensionMethods that src imports but uses nothing from.
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(JsonConvert.SerializeObject(obj));
		}
	}
}

// A namespace exists in an assembly only through a type in it.
namespace P31RestKit { class EspacioVacio { } }
namespace P31.ExtensionMethods { class EspacioVacio { } }

public class P31Error
{
	public string message;
}
