// Stand-in for the Java runtime types that the Android bindings expose (Java.Lang, Java.IO).
namespace Java.Lang
{
    /// <summary>The base of every bound Java class; the stand-in needs nothing of it.</summary>
    public class Object
    {
    }

    /// <summary>Text as Android hands it to widgets.</summary>
    public interface ICharSequence
    {
    }
}

namespace Java.IO
{
    /// <summary>A path on the phone's storage.</summary>
    public class File
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}
