// Stand-in for Unity's assets and built-in components: Resources (read from Assets/Resources beside
// the build output), sprites, audio (printed, no sound device), Animator, ParticleSystem, 2D
// colliders and the local sign-in of Social.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes" };
        private static readonly string[] ImageExtensions = { ".png", ".jpg" };

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); } }

        /// <summary>A text file gives a TextAsset, an image a Sprite; null when there is none.</summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            return file == null ? null : ToAsset(file);
        }

        public static T Load<T>(string path) where T : Object
        {
            // Only the first file with that name is cast, so a TextAsset and a Sprite that share a
            // name can give null for the type asked, unlike Unity, which picks the asset of the
            // requested type.
            return Load(path) as T;
        }

        /// <summary>Every asset of that type in the folder, in name order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder))
            {
                return new T[0];
            }
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(ToAsset).OfType<T>().ToArray();
        }

        private static Object ToAsset(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (TextExtensions.Contains(extension))
            {
                return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
            return ImageExtensions.Contains(extension) ? new Sprite { name = name } : null;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>No sound device: what would play is printed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [NonSerialized] private float currentVolume = 1f;

        public bool isPlaying { get; private set; }

        public float volume
        {
            get { return currentVolume; }
            set
            {
                // Kept as given, with no clamping, whereas Unity holds volume between 0 and 1.
                currentVolume = value;
                if (isPlaying)
                {
                    Engine.Out.WriteLine("AudioSource: " + clip + " volume " + value);
                }
            }
        }

        public void Play()
        {
            // After this, isPlaying stays true until Stop, while in Unity it turns false once a
            // clip that does not loop has finished.
            isPlaying = true;
            Engine.Out.WriteLine("AudioSource: playing " + clip + " at volume " + volume);
        }

        public void Stop()
        {
            if (isPlaying)
            {
                isPlaying = false;
                Engine.Out.WriteLine("AudioSource: " + clip + " stopped");
            }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // Nothing is created or played, unlike Unity, which makes a temporary GameObject with
            // an AudioSource at the position.
            Engine.Out.WriteLine("AudioSource: " + clip + " played at volume " + volume);
        }
    }

    /// <summary>Keeps its bools and triggers. A trigger may carry a clip event: the message goes to
    /// the object's scripts when the clip reaches it, as Unity's animation events do.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private readonly HashSet<string> triggers = new HashSet<string>();
        public List<(string trigger, float time, string function, object parameter)> clipEvents = new List<(string, float, string, object)>();

        public void AddClipEvent(string trigger, float time, string function, object parameter = null)
        {
            clipEvents.Add((trigger, time, function, parameter));
        }

        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetTrigger(string name) { return triggers.Contains(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        public void SetTrigger(string name)
        {
            // A trigger stays set until ResetTrigger is called, because there are no transitions
            // to consume it the way Unity's state machine does.
            triggers.Add(name);
            foreach (var e in clipEvents.Where(e => e.trigger == name))
            {
                Engine.AddMessage(gameObject, e.function, e.parameter, e.time);
            }
        }
    }

    /// <summary>Plays for its duration.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        private float endTime = -1f;

        public bool isPlaying { get { return Time.time < endTime; } }

        public void Play()
        {
            endTime = Time.time + duration;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class CanvasGroup : Component
    {
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>Its world box is the object's position and scale applied to size and offset.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
    }

    public class Rigidbody2D : Component
    {
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    /// <summary>A local sign-in stand-in: Authenticate succeeds; reports are printed.</summary>
    public static class Social
    {
        public static SocialPlatforms.LocalUser localUser { get; private set; } = new SocialPlatforms.LocalUser();

        internal static void SignOut() { localUser = new SocialPlatforms.LocalUser(); }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Report("score " + score + " to " + board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Report("achievement " + achievementID + " at " + progress + "%", callback);
        }

        private static void Report(string what, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                Engine.Out.WriteLine("Social: reported " + what);
            }
            callback(localUser.authenticated);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Engine.Out.WriteLine("Social: signed in");
            callback(true);
        }
    }
}
