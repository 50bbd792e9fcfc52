// Stand-in for the engine's Application, Resources and Debug: scene loads through the host, placeholders, console logs.
namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static string lastURL { get; private set; }

        public static void LoadLevel(string name) { Engine.PendingLevel = name; }

        public static void OpenURL(string url)
        {
            lastURL = url;
            Debug.Log("OpenURL " + url);
        }
    }

    public static class Resources
    {
        // There is no art: every resource is a blank object of that name, outside the scene.
        public static Object Load(string path) { return new GameObject(path, false); }
    }

    public static class Debug
    {
        public static void Log(object message) { System.Console.WriteLine(message); }
        public static void LogWarning(object message) { System.Console.WriteLine("Warning: " + message); }

        public static void LogError(object message)
        {
            Engine.Errors.Add(message.ToString());
            System.Console.WriteLine("Error: " + message);
        }
    }
}
