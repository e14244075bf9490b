// Stand-in for the Unity engine (UnityEngine), not the engine itself: only the types and members that
// the scripts in src/ use, doing plain work, plus Player, the stand-in's own player loop (scripts'
// Start, frames, coroutines, a plain physics step, keys held and the GUI drawn) that example/ drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		public static List<GameObject> objects = new List<GameObject>();

		public static HashSet<string> keys = new HashSet<string>();

		public static string click;

		public static List<string> drawn = new List<string>();

		public static bool quit;

		internal static List<Coroutine> coroutines = new List<Coroutine>();

		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		public static void Reset()
		{
			objects.Clear();
			keys.Clear();
			drawn.Clear();
			coroutines.Clear();
			started.Clear();
			click = null;
			quit = false;
			Time.time = 0;
		}

		// One frame: Start for new scripts, then FixedUpdate, the physics step, Update, the running
		// coroutines and OnGUI, with script methods found by name.
		public static void Frame()
		{
			Send("Start", Scripts().Where(started.Add).ToList());
			List<Coroutine> due = coroutines.ToList();
			Time.time += Time.deltaTime;
			// Exactly one FixedUpdate and one physics step run per frame, each over the fixed 0.02
			// s. In Unity the number per frame follows the elapsed time and can be zero or
			// several.
			Send("FixedUpdate", Scripts());
			Physics.Step();
			Send("Update", Scripts());
			foreach (Coroutine coroutine in due.Where(c => c.Ready))
			{
				coroutine.Step();
			}
			coroutines.RemoveAll(c => c.done);
			drawn.Clear();
			GUI.enabled = true;
			Send("OnGUI", Scripts());
			click = null;
		}

		static List<MonoBehaviour> Scripts() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

		// As in Unity, what a script throws is logged and the frame goes on.
		static void Send(string message, List<MonoBehaviour> scripts)
		{
			foreach (MonoBehaviour script in scripts)
			{
				try
				{
					// GetMethod with a type list finds public methods only, so a private Start,
					// Update or OnGUI is never called here. Unity also calls private message
					// methods.
					script.GetType().GetMethod(message, Type.EmptyTypes)?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
				}
				catch (Exception e)
				{
					Debug.Log(e);
				}
			}
		}
	}

	public class GameObject
	{
		public string name;

		public Transform transform;

		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Player.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => Player.objects.Find(o => o.name == name);
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();

		public AudioSource audio => gameObject.GetComponent<AudioSource>();
	}

	public class MonoBehaviour : Component
	{
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

		// Runs the routine at once up to its first yield; the player loop resumes it on later frames.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { routine = routine };
			coroutine.Step();
			if (!coroutine.done)
			{
				Player.coroutines.Add(coroutine);
			}
			return coroutine;
		}

		public static void print(object message) => Debug.Log(message);
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;

		internal bool done;

		float wakeAt;

		internal bool Ready => routine.Current is Coroutine inner ? inner.done : Time.time >= wakeAt;

		internal void Step()
		{
			try
			{
				done = !routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.Log(e);
				done = true;
			}
			if (!done && routine.Current is WaitForSeconds wait)
			{
				wakeAt = Time.time + wait.seconds;
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored. Unlike in Unity, adding a script with this attribute does not add
		/// the component it requires.
		/// </summary>
		public RequireComponent(Type requiredComponent)
		{
		}
	}

	public class CharacterController : Component
	{
	}

	public class Transform : Component
	{
		public Vector3 position;

		Quaternion turn = new Quaternion(0, 0, 0, 1);

		// Kept a unit rotation, as the engine keeps it.
		public Quaternion rotation
		{
			get => turn;
			set
			{
				float length = (float)Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
				turn = length > 0 ? new Quaternion(value.x / length, value.y / length, value.z / length, value.w / length) : new Quaternion(0, 0, 0, 1);
			}
		}

		public Vector3 eulerAngles => turn.eulerAngles;

		public void LookAt(Transform target) => LookAt(target.position);

		public void LookAt(Vector3 target)
		{
			Vector3 forward = (target - position).normalized;
			rotation = Quaternion.Euler(new Vector3(-(float)Math.Asin(forward.y), (float)Math.Atan2(forward.x, forward.z), 0) * Mathf.Rad2Deg);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = turn * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public float mass = 1;

		public bool isKinematic;

		public bool freezeRotation;

		internal Vector3 force;

		public Quaternion rotation
		{
			get => transform.rotation;
			set => transform.rotation = value;
		}

		public void MoveRotation(Quaternion rot) => rotation = rot;

		public void AddForce(Vector3 force) => this.force += force;
	}

	public class BoxCollider : Component
	{
		public Vector3 size;
	}

	public class SphereCollider : Component
	{
		public float radius;
	}

	public class AudioSource : Component
	{
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Play needs no clip and isPlaying stays true until Stop. In Unity it turns false once the
		/// clip has played through.
		/// </summary>
		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;
	}

	/// <summary>
	/// Only distance and normal are filled in. Unity's hit also carries the point, collider and
	/// transform.
	/// </summary>
	public struct RaycastHit
	{
		public float distance;

		public Vector3 normal;
	}

	public static class Physics
	{
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

		static IEnumerable<BoxCollider> Boxes() => Player.objects.Select(o => o.GetComponent<BoxCollider>()).Where(b => b != null);

		// The ray's hits on box colliders, from outside, each with its distance and the face's normal.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			foreach (BoxCollider box in Boxes())
			{
				Quaternion back = Quaternion.Inverse(box.transform.rotation);
				Vector3 start = back * (origin - box.transform.position), way = back * direction.normalized;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int face = 0;
				for (int i = 0; i < 3; i++)
				{
					float half = box.size[i] / 2;
					if (Math.Abs(way[i]) < 1e-6f)
					{
						far = Math.Abs(start[i]) > half ? float.NegativeInfinity : far;
						continue;
					}
					float low = (-half - start[i]) / way[i], high = (half - start[i]) / way[i], enter = Math.Min(low, high);
					far = Math.Min(far, Math.Max(low, high));
					if (enter > near)
					{
						near = enter;
						face = i;
					}
				}
				// Only box colliders are tested, and a box that the ray starts inside or points
				// away from gives a negative entry distance and is skipped. Unity's RaycastAll
				// tests every kind of collider, spheres included.
				if (near >= 0 && near <= far && near <= maxDistance)
				{
					var normal = new Vector3();
					normal[face] = way[face] > 0 ? -1 : 1;
					hits.Add(new RaycastHit { distance = near, normal = box.transform.rotation * normal });
				}
			}
			return hits.ToArray();
		}

		// Bodies that are not kinematic fall and take the forces added since the last step; a sphere
		// that meets a box is pushed back out onto its surface and loses the velocity going into it.
		internal static void Step()
		{
			float dt = Time.deltaTime;
			// Bodies only move: rotation, friction and bounce are not modelled, and only spheres
			// meet boxes. Unity also spins bodies and collides every pair of colliders.
			foreach (Rigidbody body in Player.objects.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null && !b.isKinematic))
			{
				body.velocity += (gravity + body.force * (1 / body.mass)) * dt;
				body.force = new Vector3();
				body.transform.position += body.velocity * dt;
				SphereCollider sphere = body.gameObject.GetComponent<SphereCollider>();
				if (sphere != null)
				{
					foreach (BoxCollider box in Boxes())
					{
						Collide(body, sphere.radius, box);
					}
				}
			}
		}

		static void Collide(Rigidbody body, float radius, BoxCollider box)
		{
			Transform place = box.transform;
			Vector3 centre = Quaternion.Inverse(place.rotation) * (body.transform.position - place.position), surface = centre;
			for (int i = 0; i < 3; i++)
			{
				surface[i] = Math.Clamp(centre[i], -box.size[i] / 2, box.size[i] / 2);
			}
			Vector3 normal = centre - surface;
			if (normal.magnitude >= radius)
			{
				return;
			}
			if (normal.magnitude == 0)
			{
				// The centre is inside: out through the nearest face.
				int i = Enumerable.Range(0, 3).OrderBy(k => box.size[k] / 2 - Math.Abs(centre[k])).First();
				surface[i] = centre[i] < 0 ? -box.size[i] / 2 : box.size[i] / 2;
				normal[i] = surface[i];
			}
			normal = place.rotation * normal.normalized;
			body.transform.position = place.position + place.rotation * surface + normal * radius;
			float into = Vector3.Dot(body.velocity, normal);
			if (into < 0)
			{
				body.velocity -= normal * into;
			}
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3(0, 1, 0);

		public static Vector3 right => new Vector3(1, 0, 0);

		public static Vector3 forward => new Vector3(0, 0, 1);

		public float this[int index]
		{
			get => index == 0 ? x : index == 1 ? y : z;
			set
			{
				if (index == 0) x = value;
				else if (index == 1) y = value;
				else z = value;
			}
		}

		public float magnitude => (float)Math.Sqrt(Dot(this, this));

		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3();

		public void Normalize() => this = normalized;

		public static float Dot(Vector3 lhs, Vector3 rhs) => lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;

		public static Vector3 Cross(Vector3 lhs, Vector3 rhs) => new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);

		public static float Angle(Vector3 from, Vector3 to) => (float)Math.Acos(Math.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;

		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static Vector3 operator *(float d, Vector3 a) => a * d;

		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle * Mathf.Deg2Rad / 2, sin = (float)Math.Sin(half);
			return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, (float)Math.Cos(half));
		}

		// About z, then x, then y, as the engine turns Euler angles.
		public static Quaternion Euler(Vector3 euler) => AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, Vector3.right) * AngleAxis(euler.z, Vector3.forward);

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public Vector3 eulerAngles
		{
			get
			{
				float pitch = (float)Math.Asin(Math.Clamp(-2 * (y * z - w * x), -1f, 1f));
				float yaw = (float)Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				float roll = (float)Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3((pitch * Mathf.Rad2Deg + 360) % 360, (yaw * Mathf.Rad2Deg + 360) % 360, (roll * Mathf.Rad2Deg + 360) % 360);
			}
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			var axis = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 twice = 2 * Vector3.Cross(axis, point);
			return point + rotation.w * twice + Vector3.Cross(axis, twice);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);

		public static float Min(float a, float b) => Math.Min(a, b);

		public static int Max(int a, int b) => Math.Max(a, b);

		// Halves round to even.
		public static float Round(float f) => (float)Math.Round(f);

		public static float Sin(float f) => (float)Math.Sin(f);

		public static float Cos(float f) => (float)Math.Cos(f);
	}

	public static class Random
	{
		static readonly System.Random source = new System.Random();

		public static float value => (float)source.NextDouble();

		public static int Range(int min, int max) => source.Next(min, max);
	}

	public static class Time
	{
		public static float time;

		/// <summary>
		/// The step is fixed and the time can be written. In Unity, deltaTime follows the real
		/// frame time and time is read-only.
		/// </summary>
		public static float deltaTime = 0.02f;
	}

	public static class Input
	{
		public static bool GetKey(string name) => Player.keys.Contains(name);
	}

	public static class Application
	{
		public static void Quit() => Player.quit = true;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 600, while Unity reports the actual window size.
		/// </summary>
		public static int width = 800, height = 600;
	}

	// Each element is recorded for the frame; a button is true when the user clicked its label for
	// this frame and the GUI is enabled.
	public static class GUI
	{
		public static bool enabled = true;

		public static void Box(Rect position, string text) => Player.drawn.Add("Box: " + text);

		public static void Label(Rect position, string text) => Player.drawn.Add("Label: " + text);

		public static string TextField(Rect position, string text)
		{
			Player.drawn.Add("TextField: " + text);
			// Gives the text back unchanged because no typing is simulated. Unity returns what the
			// user has typed.
			return text;
		}

		public static bool Button(Rect position, string text)
		{
			Player.drawn.Add("Button: " + text);
			return enabled && Player.click == text;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
	}
}
