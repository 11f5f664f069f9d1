// A plain stand-in for the Unity engine: values, small components and the static services src/ calls.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static implicit operator Vector3(Vector2 v) {
            return new Vector3(v.x, v.y, 0);
        }
    }

    public struct Color
    {
        /// <summary>
        /// There is no alpha here, unlike Unity's Color, which carries r, g, b and a. White and
        /// grey therefore compare on three channels only.
        /// </summary>
        public float r;
        public float g;
        public float b;

        public Color(float r, float g, float b) {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    /// <summary>
    /// Draws nothing: there is no renderer here.
    /// </summary>
    public class ParticleSystem : Component
    {
        public void Play() {
        }
    }

    /// <summary>
    /// Makes no sound: it only records what plays.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying;

        public void Play() {
            isPlaying = true;
        }
    }

    public class CanvasGroup : Component
    {
        public bool blocksRaycasts = true;
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// The running frame's length, before the time scale.
        /// </summary>
        public static float step;
        public static float deltaTime => step * timeScale;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// Leaves max out.
        /// </summary>
        public static int Range(int min, int max) {
            return random.Next(min, max);
        }

        public static float Range(float min, float max) {
            // Never returns max, since NextDouble stays below 1, unlike Unity's float Range, whose
            // max is inclusive.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) {
            return (float)System.Math.Pow(f, p);
        }

        public static float Floor(float f) {
            return (float)System.Math.Floor(f);
        }

        public static int Min(int a, int b) {
            return System.Math.Min(a, b);
        }
    }

    public static class Debug
    {
        public static void Log(object message) {
            System.Console.WriteLine(message);
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host for one frame.
        /// </summary>
        public static KeyCode? pressed;

        public static bool GetKeyDown(KeyCode key) {
            return pressed == key;
        }
    }

    public static class Application
    {
        /// <summary>
        /// A plain flag here, unlike Unity, where Application.quitting is an event raised as the
        /// player quits.
        /// </summary>
        public static bool quitting;

        public static void Quit() {
            quitting = true;
        }
    }
}
