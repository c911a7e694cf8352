// Stand-in for the Unity engine's object types.
namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class MonoBehaviour : Object
    {
    }

    public class ScriptableObject : Object
    {
    }
}
