// Stands in for the Unity engine (UnityEngine, UnityEngine.UI and the Android Java bridge) so the
// game's scripts build and run on plain .NET. It is no renderer: it keeps the scene graph, the
// component lifecycle, coroutines, time, input, vector maths, camera projection, sphere ray casts,
// texture pixels, player prefs, resources and file/loopback downloads; what would be drawn is kept
// as plain state. The host drives it through EngineLoop, Input.Set*, Screen.SetSize and the other
// host members marked "Host:" below.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	#region Attributes
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type t) { m_Type0 = t; } }
	[AttributeUsage(AttributeTargets.Class)]
	public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
	#endregion

	#region Enums
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
		AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7,
		JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15,
		JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
		Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
		Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
		Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
		Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40,
		ChineseTraditional = 41, Unknown = 42, Hungarian = 18,
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, WindowsEditor = 7, Android = 11, LinuxEditor = 16,
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public enum TouchPhase { Began = 0, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum Space { World = 0, Self = 1 }

	public enum TextureFormat { RGBA32 = 4 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public enum TouchScreenKeyboardType { Default = 0, EmailAddress = 7 }
	#endregion

	#region Maths
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float LerpAngle(float a, float b, float t) { float d = Repeat(b - a, 360f); if (d > 180f) d -= 360f; return a + d * Clamp01(t); }
		public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }
		public static float DeltaAngle(float current, float target) { float d = Repeat(target - current, 360f); if (d > 180f) d -= 360f; return d; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public override bool Equals(object o) { return o is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		/// <summary>
		/// Any index other than 0 or 1 reads or writes z here, so v[3] or v[-1] acts as v[2].
		/// Unity's Vector3 indexer throws an IndexOutOfRangeException for an index outside 0 to 2.
		/// </summary>
		public float this[int i] { get { return i == 0 ? x : (i == 1 ? y : z); } set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; } }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { return Normalize(this); } }
		public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1E-05f ? v / m : zero; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float ma = a.magnitude, mb = b.magnitude;
			Vector3 dir = Quaternion.Slerp(Quaternion.identity, Quaternion.FromToRotation(a, b), t) * a.normalized;
			return dir * Mathf.Lerp(ma, mb, t);
		}
		public static float Angle(Vector3 from, Vector3 to)
		{
			float d = Mathf.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			return d < 1E-15f ? 0f : Mathf.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	/// <summary>Unity's quaternion: Euler angles in degrees, applied Z, then X, then Y.</summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v' = v + 2w(u x v) + 2u x (u x v)
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		public override bool Equals(object o) { return o is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			if (axis.sqrMagnitude == 0f) return identity;
			float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(h));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalize(this);
				float m01 = 2f * (q.x * q.y - q.w * q.z), m02 = 2f * (q.x * q.z + q.w * q.y);
				float m10 = 2f * (q.x * q.y + q.w * q.z), m11 = 1f - 2f * (q.x * q.x + q.z * q.z), m12 = 2f * (q.y * q.z - q.w * q.x);
				float m00 = 1f - 2f * (q.y * q.y + q.z * q.z), m20 = 2f * (q.x * q.z - q.w * q.y), m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
				float sx = Mathf.Clamp(-m12, -1f, 1f);
				float ex = Mathf.Asin(sx), ey, ez;
				if (Mathf.Abs(sx) < 0.9999f)
				{
					ey = Mathf.Atan2(m02, m22);
					ez = Mathf.Atan2(m10, m11);
				}
				else
				{
					ey = Mathf.Atan2(-m20, m00);
					ez = 0f;
				}
				return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
			}
			set { this = Euler(value); }
		}

		static float Wrap(float a)
		{
			a %= 360f;
			if (a < 0f) a += 360f;
			if (a >= 359.9999f) a = 0f;
			return a;
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			if (n <= 0f) return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float m = Mathf.Sqrt(Dot(q, q));
			return m < Mathf.Epsilon ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude == 0f) return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1E-10f) return FromToRotation(Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
		}

		static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
		{
			float tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0f)
			{
				float s = Mathf.Sqrt(tr + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = Mathf.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = Mathf.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = Mathf.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized, b = toDirection.normalized;
			float d = Vector3.Dot(a, b);
			if (d >= 0.999999f) return identity;
			if (d <= -0.999999f)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1E-06f) axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
		}

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float cos = Dot(a, b);
			if (cos < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); cos = -cos; }
			float k0, k1;
			if (cos > 0.9995f) { k0 = 1f - t; k1 = t; }
			else
			{
				float th = Mathf.Acos(cos), s = Mathf.Sin(th);
				k0 = Mathf.Sin((1f - t) * th) / s; k1 = Mathf.Sin(t * th) / s;
			}
			return Normalize(new Quaternion(a.x * k0 + b.x * k1, a.y * k0 + b.y * k1, a.z * k0 + b.z * k1, a.w * k0 + b.w * k1));
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		/// <summary>
		/// In this stub, colours compare field by field and exactly, so (0.5, 0, 0, 1) and
		/// (0.500001, 0, 0, 1) are unequal. Unity compares them as Vector4, where a squared
		/// distance below about 1e-10 counts as equal, so there these two would be equal.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color c && this == c; }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		static byte ToByte(float f) { return (byte)Mathf.Round(Mathf.Clamp01(f) * 255f); }
		public static implicit operator Color32(Color c) { return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a)); }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		public override bool Equals(object o) { return o is Color32 c && c.r == r && c.g == g && c.b == b && c.a == a; }
		public override int GetHashCode() { return (r << 24) | (g << 16) | (b << 8) | a; }
		public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Ray
	{
		Vector3 m_Origin, m_Direction;
		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
		public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Vector2 textureCoord;
		public Collider collider;
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		/// <summary>
		/// NextDouble never returns 1, so this value lies in [0, 1). Unity documents Random.value
		/// as including 1.0.
		/// </summary>
		public static float value { get { return (float)rng.NextDouble(); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}
	#endregion

	#region Objects and the scene
	/// <summary>Base of everything the engine owns; compares equal to null once destroyed, as in Unity.</summary>
	public class Object
	{
		static int nextId = 1;
		internal int instanceId = nextId++;
		internal bool destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null)) return IsNull(b);
			if (ReferenceEquals(b, null)) return IsNull(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && IsNull(this)); }
		public override int GetHashCode() { return instanceId; }
		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return IsNull(this) ? "null" : (name ?? "") + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			if (t <= 0f) Scene.pendingDestroy.Add(obj);
			else Scene.timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Scene.DestroyNow(obj); }
		/// <summary>
		/// Does nothing here. Unity marks the object to survive the next scene load. LoadLevel in
		/// this stub loads no scene and destroys nothing, so every object lives on anyway.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original) { return Scene.Instantiate(original, null, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Scene.Instantiate(original, null, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Scene.Instantiate(original, position, rotation, null); }

		public static Object FindObjectOfType(Type type) { return Scene.FindObjects(type, false).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return Scene.ToArray(type, Scene.FindObjects(type, false)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Scene.FindObjects(typeof(T), false).Cast<T>().ToArray(); }
		/// <summary>The old name of FindObjectsOfType: the active objects of the scene, as an array of the type.</summary>
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }

		/// <summary>A field-by-field copy, for plain assets (materials, textures...).</summary>
		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.instanceId = nextId++;
			return o;
		}
		internal Object RawClone() { Object o = (Object)MemberwiseClone(); o.instanceId = nextId++; return o; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_Active = true;
		internal bool isAsset;
		Transform m_Transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			this.components.Add(m_Transform);
			Scene.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return !isAsset && !destroyed && m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>The old Unity 3 flag: reads activeInHierarchy, sets like SetActive.</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool before = activeInHierarchy;
			m_Active = value;
			Scene.ActivationChanged(this, before);
		}

		/// <summary>Sets this object and every descendant active or inactive.</summary>
		public void SetActiveRecursively(bool state)
		{
			var before = Scene.Descendants(m_Transform).Select(t => (t.gameObject, t.gameObject.activeInHierarchy)).ToList();
			foreach (var b in before) b.Item1.m_Active = state;
			foreach (var b in before) Scene.ActivationChangedSelf(b.Item1, b.Item2);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			components.Add(c);
			Scene.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c)) return c; return null; }
		public Component GetComponent(string type) { foreach (Component c in components) if (c.GetType().Name == type) return c; return null; }
		public T[] GetComponents<T>() { return components.Where(c => c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return Scene.InChildren(m_Transform, type, includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Scene.InChildren(m_Transform, typeof(T), includeInactive).Cast<T>().ToArray(); }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { Component c = t.gameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}

		/// <summary>An active object by name, or by path ("Parent/Child", "/Root/Child").</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Scene.objects)
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parent;
					ok = t != null && t.name == parts[i];
				}
				if (ok && rooted && t.parent != null) ok = false;
				if (ok) return go;
			}
			return null;
		}
		/// <summary>
		/// There is no tag list here, so a tag that no active object carries, defined or not, just
		/// gives null (and an empty array from FindGameObjectsWithTag). Unity throws a
		/// UnityException for a tag that is not defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Scene.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Scene.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
	}

	public partial class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }
		public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
		public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Quaternion.Normalize(value); } }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent)) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool before = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.children.Remove(this);
			m_Parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Scene.ActivationChanged(gameObject, before);
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		/// <summary>A descendant by name or "a/b/c" path, inactive ones included.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + m_LocalRotation * Vector3.Scale(localScale, p);
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			v = Quaternion.Inverse(m_LocalRotation) * (v - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : TransformDirection(translation); }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1E-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
	#endregion

	#region Behaviours
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Scene.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToList()) c.Stop(); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Every operation in this stub is done from the moment it is made. A coroutine that yields
		/// one goes on at the next Update-phase coroutine pass, which falls in the same frame when
		/// it yielded from Start or Update. In Unity, isDone stays false until the operation has
		/// finished.
		/// </summary>
		public bool isDone { get; internal set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float waitUntil;
		internal int waitFrame;
		internal bool finished;
		internal void Stop() { finished = true; if (owner != null) owner.coroutines.Remove(this); }
	}
	#endregion

	#region Engine internals: scene, lifecycle, coroutines
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>A method by name (public or not, declared here or on a base class) taking argCount parameters.</summary>
		public static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
			cache[key] = found;
			return found;
		}

		/// <summary>Calls a parameterless message on a behaviour; an IEnumerator result runs as a coroutine.</summary>
		public static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, 0);
			if (m == null) return;
			object r = Invoke(mb, m, null);
			if (r is IEnumerator e) Coroutines.Start(mb, e);
		}

		public static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
		}

	}

	internal static class Scene
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();

		internal static Array ToArray(Type type, IEnumerable<object> items)
		{
			List<object> list = items.ToList();
			Array a = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
			return a;
		}
		internal static Object[] ToArray(Type type, IEnumerable<Object> items) { return (Object[])ToArray(type, items.Cast<object>()); }

		internal static IEnumerable<Transform> Descendants(Transform t)
		{
			yield return t;
			foreach (Transform c in t.children.ToList())
				foreach (Transform d in Descendants(c)) yield return d;
		}

		internal static IEnumerable<Component> InChildren(Transform t, Type type, bool includeInactive)
		{
			foreach (Transform d in Descendants(t))
				if (includeInactive || d.gameObject.activeInHierarchy)
					foreach (Component c in d.gameObject.components)
						if (type.IsInstanceOfType(c)) yield return c;
		}

		/// <summary>Objects of the type on active objects (includeAll: also inactive ones and registered prefabs).</summary>
		internal static IEnumerable<Object> FindObjects(Type type, bool includeAll)
		{
			IEnumerable<GameObject> gos = objects.Where(g => !g.destroyed && (includeAll || g.activeInHierarchy));
			if (includeAll) gos = gos.Concat(Resources.prefabs.Values.SelectMany(p => Descendants(p.transform).Select(t => t.gameObject)));
			foreach (GameObject go in gos.ToList())
			{
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToList())
					if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				if (c.gameObject.activeInHierarchy) Activate(mb);
			}
		}

		static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake"); }
			if (mb.m_Enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.onEnableCalled = true;
				Messages.Call(mb, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
		{
			if (stopCoroutines) foreach (Coroutine c in mb.coroutines.ToList()) c.Stop();
			if (mb.onEnableCalled)
			{
				mb.onEnableCalled = false;
				Messages.Call(mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy || mb.destroyed) return;
			if (mb.m_Enabled) Activate(mb);
			else Deactivate(mb, false);
		}

		/// <summary>After a change: Awake/OnEnable or OnDisable for the object's own behaviours.</summary>
		internal static void ActivationChangedSelf(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour mb)
				{
					if (now) Activate(mb);
					else Deactivate(mb, true);
				}
		}

		/// <summary>After a change of activeSelf or parent: run Awake/OnEnable or OnDisable in the subtree.</summary>
		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (Transform t in Descendants(go.transform).ToList())
			{
				if (!t.gameObject.activeInHierarchy && now) continue;
				foreach (Component c in t.gameObject.components.ToList())
					if (c is MonoBehaviour mb)
					{
						if (now) Activate(mb);
						else Deactivate(mb, true);
					}
			}
		}

		/// <summary>
		/// Destroying a Transform here destroys its whole GameObject, through the Transform branch
		/// below. Unity refuses, logs that destroying the Transform component is not allowed, and
		/// leaves the object alive. Both Destroy (at FlushDestroy) and DestroyImmediate end up
		/// here, so both act this way.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go)
			{
				foreach (Transform c in go.transform.children.ToList()) DestroyNow(c.gameObject);
				foreach (Component c in go.components.ToList()) if (!(c is Transform)) DestroyComponent(c);
				if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
				go.transform.m_Parent = null;
				go.transform.destroyed = true;
				go.destroyed = true;
				objects.Remove(go);
				foreach (var kv in Resources.prefabs.Where(kv => ReferenceEquals(kv.Value, go)).ToList()) Resources.prefabs.Remove(kv.Key);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c) DestroyComponent(c);
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.gameObject.activeInHierarchy) Deactivate(mb, true);
				foreach (Coroutine co in mb.coroutines.ToList()) co.Stop();
				if (mb.awoken) Messages.Call(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		internal static void FlushDestroy()
		{
			foreach (var kv in timedDestroy.Where(kv => kv.Key <= Time.time).ToList())
			{
				timedDestroy.Remove(kv);
				pendingDestroy.Add(kv.Value);
			}
			while (pendingDestroy.Count > 0)
			{
				List<Object> list = pendingDestroy.ToList();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
			foreach (GameObject go in objects.ToList()) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			timedDestroy.Clear();
		}

		#region Instantiate
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(srcRoot.transform, map);
			root.name = srcRoot.name + "(Clone)";
			Transform rt = root.transform;
			if (parent != null) { rt.m_Parent = parent; parent.children.Add(rt); }
			if (position.HasValue) rt.position = position.Value;
			if (rotation.HasValue) rt.rotation = rotation.Value;
			foreach (var kv in map.ToList())
				if (kv.Value is Component c && !(c is Transform))
				{
					if (IsStandIn(c.GetType())) FixReferences(c, map);
					else CopySerialized(kv.Key, c, c.GetType(), map, 0);
				}
			foreach (Transform t in Descendants(rt).ToList())
			{
				objects.Add(t.gameObject);
				foreach (Component c in t.gameObject.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
			}
			if (root.activeInHierarchy) ActivationChanged(root, false);
			return map[original];
		}

		static GameObject CopyTree(Transform src, Dictionary<Object, Object> map)
		{
			GameObject sg = src.gameObject;
			GameObject go = (GameObject)sg.RawClone();
			typeof(GameObject).GetField("components", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(go, new List<Component>());
			go.isAsset = false;
			go.destroyed = false;
			map[sg] = go;
			Transform t = (Transform)src.RawClone();
			typeof(Transform).GetField("children", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(t, new List<Transform>());
			t.m_Parent = null;
			t.m_GameObject = go;
			typeof(GameObject).GetField("m_Transform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(go, t);
			map[src] = t;
			foreach (Component c in sg.components)
			{
				if (c is Transform) { go.components.Add(t); continue; }
				// Stand-in components are copied whole; the game's own get Unity's treatment: a new
				// instance (initializers run) with its serialized fields copied afterwards.
				Component cc = IsStandIn(c.GetType()) ? (Component)c.RawClone() : (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = go;
				if (cc is Behaviour be) be.m_Enabled = ((Behaviour)c).m_Enabled;
				if (cc is MonoBehaviour mb)
				{
					mb.awoken = false; mb.started = false; mb.onEnableCalled = false;
					mb.coroutines = new List<Coroutine>();
				}
				cc.OnCloned();
				go.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.children)
			{
				GameObject cg = CopyTree(child, map);
				cg.transform.m_Parent = t;
				t.children.Add(cg.transform);
			}
			return go;
		}

		static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static object MapValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v == null || depth > 7) return v;
			Type t = v.GetType();
			if (v is Array arr && arr.Rank == 1)
			{
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) copy.Add(MapValue(e, map, depth + 1));
				return copy;
			}
			if (t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object copy = Activator.CreateInstance(t, true);
				CopySerialized(v, copy, t, map, depth + 1);
				return copy;
			}
			return v;
		}

		/// <summary>Unity's serialization rules: public or [SerializeField] fields, not [NonSerialized],
		/// readonly, static, delegates or dictionaries; references into the copied tree point at the copies.</summary>
		static void CopySerialized(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(object) && !IsStandIn(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					Type ft = f.FieldType;
					if (typeof(Delegate).IsAssignableFrom(ft) || (ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>)) || ft.IsInterface) continue;
					f.SetValue(dst, MapValue(f.GetValue(src), map, depth));
				}
		}

		/// <summary>Fields of a copied stand-in component that point into the copied tree are pointed at the
		/// copies; arrays and lists are copied so the copy does not share them.</summary>
		static void FixReferences(Component c, Dictionary<Object, Object> map)
		{
			for (Type type = c.GetType(); type != null && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				if (type.Assembly == typeof(Object).Assembly && type.Namespace == "UnityEngine") continue;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object || v is Array || (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)))
						f.SetValue(c, MapValue(v, map, 7));
				}
			}
		}
		#endregion
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			owner.coroutines.Add(c);
			all.Add(c);
			Advance(c);
			return c;
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			object w = c.waitingOn;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (phase != Phase.Update) return false;
			if (w == null) return Time.frameCount > c.waitFrame;
			if (w is WaitForSeconds) return Time.time >= c.waitUntil;
			if (w is Coroutine other) return other.finished;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			return Time.frameCount > c.waitFrame;
		}

		internal enum Phase { Update, EndOfFrame }

		internal static void Run(Phase phase)
		{
			foreach (Coroutine c in all.ToList())
			{
				if (c.finished || Object.IsNull(c.owner)) { c.finished = true; all.Remove(c); continue; }
				if (Ready(c, phase)) Advance(c);
			}
			all.RemoveAll(c => c.finished);
		}

		static void Advance(Coroutine c)
		{
			while (!c.finished)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); more = false; c.stack.Clear(); }
				if (c.finished) return;
				if (!more)
				{
					if (c.stack.Count > 0) c.stack.Pop();
					if (c.stack.Count == 0) { c.Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitingOn = y;
				c.waitFrame = Time.frameCount;
				if (y is WaitForSeconds ws) c.waitUntil = Time.time + ws.m_Seconds;
				return;
			}
		}
	}

	/// <summary>Host: runs the frames. Messages go to behaviours in the order they were added.</summary>
	public static class EngineLoop
	{
		/// <summary>Host: one frame of deltaTime unscaled seconds: Start of new behaviours, FixedUpdate steps,
		/// Update, coroutines, LateUpdate, OnGUI, WaitForEndOfFrame, then deferred Destroy.</summary>
		public static void Step(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			RunStarts();
			// Fixed steps catch up with all of the frame's scaled time, with no cap. Step(1f) at
			// the default fixedDeltaTime of 0.02 runs FixedUpdate about 50 times in one frame.
			// Unity caps a frame's time at Time.maximumDeltaTime, a third of a second by default,
			// so it would run about 17.
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1E-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				ForEach("FixedUpdate");
				Time.inFixedStep = false;
			}
			ForEach("Update");
			Coroutines.Run(Coroutines.Phase.Update);
			ForEach("LateUpdate");
			GUI.Drawn.Clear();
			ForEach("OnGUI");
			GUI.pressed = null;
			Coroutines.Run(Coroutines.Phase.EndOfFrame);
			Scene.FlushDestroy();
			Input.EndFrame();
		}

		/// <summary>Host: destroys every object and clears time, input, the PlayerPrefs cache, registered prefabs
		/// and the Android registry.</summary>
		public static void ResetWorld()
		{
			Scene.Reset();
			Coroutines.all.Clear();
			foreach (GameObject p in Resources.prefabs.Values.ToList()) Scene.DestroyNow(p);
			Resources.prefabs.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.ClearCache();
			AndroidJavaObject.ClearRegistry();
			TouchScreenKeyboard.current = null;
			Application.loadedLevelName = null;
			Application.quitRequested = false;
		}

		/// <summary>Host: sends OnApplicationPause(paused) to the active behaviours.</summary>
		public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		/// <summary>Host: sends OnApplicationFocus(focused) to the active behaviours.</summary>
		public static void SendApplicationFocus(bool focused) { Broadcast("OnApplicationFocus", focused); }

		internal static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in Scene.behaviours.ToList())
			{
				if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
				MethodInfo m = Messages.Find(mb.GetType(), message, arg == null ? 0 : 1);
				if (m != null) Messages.Invoke(mb, m, arg == null ? null : new object[] { arg });
			}
		}

		static void RunStarts()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				List<MonoBehaviour> todo = Scene.behaviours.Where(b => !b.started && b.onEnableCalled && !b.destroyed).ToList();
				if (todo.Count == 0) return;
				foreach (MonoBehaviour mb in todo)
				{
					if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					Messages.Call(mb, "Start");
				}
			}
		}

		static void ForEach(string message)
		{
			foreach (MonoBehaviour mb in Scene.behaviours.ToList())
			{
				if (mb.destroyed || !mb.started || !mb.isActiveAndEnabled) continue;
				MethodInfo m = Messages.Find(mb.GetType(), message, 0);
				if (m != null) Messages.Invoke(mb, m, null);
			}
		}
	}
	#endregion

	#region Time, input, screen, application
	public static class Time
	{
		static float m_DeltaTime, m_FixedDeltaTime = 0.02f, m_TimeScale = 1f;
		internal static bool inFixedStep;
		public static float time { get; internal set; }
		public static float deltaTime { get { return inFixedStep ? m_FixedDeltaTime : m_DeltaTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get { return m_FixedDeltaTime; } set { m_FixedDeltaTime = Mathf.Max(0.0001f, value); } }
		public static float timeScale { get { return m_TimeScale; } set { m_TimeScale = Mathf.Max(0f, value); } }
		public static int frameCount { get; private set; }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			// Here realtimeSinceStartup is only the sum of the host's unscaled dt values, so it
			// stands still between Steps however long they take. Unity reads it from the real
			// clock.
			realtimeSinceStartup += dt;
			// deltaTime is the host's dt times timeScale, with no upper limit, so a 2 s frame
			// gives a deltaTime of 2. Unity clamps Time.deltaTime to Time.maximumDeltaTime, which
			// gives about 0.333 with the default setting.
			m_DeltaTime = dt * m_TimeScale;
			time += m_DeltaTime;
		}

		internal static void Reset()
		{
			time = fixedTime = unscaledTime = realtimeSinceStartup = 0f;
			m_DeltaTime = unscaledDeltaTime = 0f;
			m_FixedDeltaTime = 0.02f;
			m_TimeScale = 1f;
			frameCount = 0;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Vector3 m_MousePosition, lastMousePosition;
		static float scroll;
		static Touch[] m_Touches = new Touch[0];

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return m_MousePosition; } }

		/// <summary>"Mouse ScrollWheel", "Mouse X"/"Mouse Y" (this frame's pointer move), "Horizontal"/"Vertical" (arrows, WASD).</summary>
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Mouse ScrollWheel": return scroll;
				case "Mouse X": return (m_MousePosition.x - lastMousePosition.x) * 0.1f;
				case "Mouse Y": return (m_MousePosition.y - lastMousePosition.y) * 0.1f;
				// The keys give -1, 0 or 1 at once, and right and left held together give 0. No
				// joystick is read. Unity's default Horizontal and Vertical axes ramp towards the
				// target by their gravity and sensitivity settings; only GetAxisRaw skips that.
				case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
				case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
				default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			}
		}

		/// <summary>Host: a key goes down or up; GetKeyDown/GetKeyUp see it during the next frame.</summary>
		public static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown) { if (held.Add(key)) down.Add(key); }
			else if (held.Remove(key)) up.Add(key);
		}
		/// <summary>Host: mouse button 0 (left), 1 (right) or 2 (middle).</summary>
		public static void SetMouseButton(int button, bool isDown) { SetKey(KeyCode.Mouse0 + button, isDown); }
		/// <summary>Host: the pointer in screen pixels (origin bottom left).</summary>
		public static void SetMousePosition(Vector3 position) { m_MousePosition = position; }
		/// <summary>Host: the scroll of the next frame (mouseScrollDelta.y and GetAxis("Mouse ScrollWheel")).</summary>
		public static void SetScroll(float value) { scroll = value; }
		/// <summary>Host: the touches of the next frame. After the frame, Began/Moved become Stationary and
		/// Ended/Canceled ones are gone.</summary>
		public static void SetTouches(params Touch[] touches) { m_Touches = touches ?? new Touch[0]; }

		internal static void EndFrame()
		{
			down.Clear(); up.Clear();
			scroll = 0f;
			lastMousePosition = m_MousePosition;
			m_Touches = m_Touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear();
			m_MousePosition = lastMousePosition = Vector3.zero;
			scroll = 0f;
			m_Touches = new Touch[0];
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static float dpi { get; private set; } = 96f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		/// <summary>Host: the size of the screen in pixels and its dots per inch.</summary>
		public static void SetSize(int width, int height, float dpi) { Screen.width = width; Screen.height = height; Screen.dpi = dpi; }
	}

	public static class Application
	{
		static RuntimePlatform m_Platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsEditor : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXEditor : RuntimePlatform.LinuxEditor;
		static SystemLanguage? m_Language;
		static NetworkReachability? m_Reachability;
		static string m_PersistentDataPath;

		public static RuntimePlatform platform { get { return m_Platform; } }

		/// <summary>The output folder of the running program, where Resources/ and StreamingAssets/ are copied.</summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		/// <summary>GAME_PERSISTENT_DATA_PATH, else a folder under the temp dir; made on first use.</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = m_PersistentDataPath ??= Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		/// <summary>The bundle identifier: GAME_APP_IDENTIFIER, else Unity's default for a new project.</summary>
		public static string identifier { get { string id = Environment.GetEnvironmentVariable("GAME_APP_IDENTIFIER"); return string.IsNullOrEmpty(id) ? "com.Company.ProductName" : id; } }

		/// <summary>As in the editor: no genuine check is available and nothing reports genuine.</summary>
		public static bool genuineCheckAvailable { get { return false; } }
		public static bool genuine { get { return false; } }
		/// <summary>
		/// Only logs the URL. Unity opens it with the system's default handler, such as the web
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		/// <summary>The host's choice, else the language of this machine's UI culture.</summary>
		public static SystemLanguage systemLanguage { get { return m_Language ?? LanguageOf(CultureInfo.CurrentUICulture); } }
		/// <summary>The host's choice, else whether this machine has a network up.</summary>
		public static NetworkReachability internetReachability
		{
			get
			{
				if (m_Reachability.HasValue) return m_Reachability.Value;
				try { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
				catch { return NetworkReachability.NotReachable; }
			}
		}

		/// <summary>The level last asked for by LoadLevel (none is loaded: the host sees the request).</summary>
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name)
		{
			Debug.Log("LoadLevel: " + name);
			// No scene is loaded and no object is destroyed here; the name is recorded at once for
			// the host to read. In Unity, LoadLevel replaces the scene's objects with the level's
			// by the next frame, keeping those marked by DontDestroyOnLoad, and loadedLevelName
			// then names the level that is loaded.
			loadedLevelName = name;
		}

		/// <summary>True after Quit; the host ends its loop.</summary>
		public static bool quitRequested { get; internal set; }
		public static void Quit()
		{
			if (quitRequested) return;
			// Nothing exits here. The flag is set, the quit is logged, and OnApplicationQuit goes
			// at once to behaviours on active objects; a second call does nothing. A Unity player
			// closes the application after OnApplicationQuit, while the Unity editor ignores Quit.
			quitRequested = true;
			Debug.Log("Application.Quit");
			EngineLoop.Broadcast("OnApplicationQuit", null);
		}

		/// <summary>Host: the network reachability the scripts see.</summary>
		public static void SetInternetReachability(NetworkReachability reachability) { m_Reachability = reachability; }
		/// <summary>Host: the platform the scripts see (default: the editor of this OS).</summary>
		public static void SetPlatform(RuntimePlatform platform) { m_Platform = platform; }

		static SystemLanguage LanguageOf(CultureInfo c)
		{
			switch (c.TwoLetterISOLanguageName)
			{
				case "af": return SystemLanguage.Afrikaans; case "ar": return SystemLanguage.Arabic; case "eu": return SystemLanguage.Basque;
				case "be": return SystemLanguage.Belarusian; case "bg": return SystemLanguage.Bulgarian; case "ca": return SystemLanguage.Catalan;
				case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				case "cs": return SystemLanguage.Czech; case "da": return SystemLanguage.Danish; case "nl": return SystemLanguage.Dutch;
				case "en": case "iv": return SystemLanguage.English; case "et": return SystemLanguage.Estonian; case "fo": return SystemLanguage.Faroese;
				case "fi": return SystemLanguage.Finnish; case "fr": return SystemLanguage.French; case "de": return SystemLanguage.German;
				case "el": return SystemLanguage.Greek; case "he": return SystemLanguage.Hebrew; case "hu": return SystemLanguage.Hungarian;
				case "is": return SystemLanguage.Icelandic; case "id": return SystemLanguage.Indonesian; case "it": return SystemLanguage.Italian;
				case "ja": return SystemLanguage.Japanese; case "ko": return SystemLanguage.Korean; case "lv": return SystemLanguage.Latvian;
				case "lt": return SystemLanguage.Lithuanian; case "nb": case "nn": case "no": return SystemLanguage.Norwegian; case "pl": return SystemLanguage.Polish;
				case "pt": return SystemLanguage.Portuguese; case "ro": return SystemLanguage.Romanian; case "ru": return SystemLanguage.Russian;
				case "sr": case "hr": case "bs": return SystemLanguage.SerboCroatian; case "sk": return SystemLanguage.Slovak; case "sl": return SystemLanguage.Slovenian;
				case "es": return SystemLanguage.Spanish; case "sv": return SystemLanguage.Swedish; case "th": return SystemLanguage.Thai;
				case "tr": return SystemLanguage.Turkish; case "uk": return SystemLanguage.Ukrainian; case "vi": return SystemLanguage.Vietnamese;
				default: return SystemLanguage.Unknown;
			}
		}
	}

	public static class SystemInfo
	{
		/// <summary>This machine's model as its firmware names it, else "PC", as Unity reports desktops.</summary>
		public static string deviceModel
		{
			get
			{
				try
				{
					string p = "/sys/devices/virtual/dmi/id/product_name";
					if (File.Exists(p)) { string s = File.ReadAllText(p).Trim(); if (s.Length > 0) return s; }
				}
				catch { }
				return "PC";
			}
		}
	}

	public static class Debug
	{
		/// <summary>Host/tests: every line as it is printed.</summary>
		public static event Action<string> LogMessage;

		static void Write(string line)
		{
			Console.Out.WriteLine(line);
			Console.Out.Flush();
			LogMessage?.Invoke(line);
		}
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + (message ?? "Null")); }
		public static void LogError(object message) { Write("Error: " + (message ?? "Null")); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }
	}
	#endregion

	#region Storage: PlayerPrefs, Resources, WWW
	/// <summary>Kept in persistentDataPath/PlayerPrefs.txt, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[1]), v = Unescape(p[2]);
						switch (p[0])
						{
							case "i": values[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
							case "f": values[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
							default: values[key] = v; break;
						}
					}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (var kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		/// <summary>
		/// Each Set writes the whole file at once, and so does DeleteKey when the key existed.
		/// Unity keeps changes in memory and writes them to disk on PlayerPrefs.Save or when the
		/// application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

		internal static void ClearCache() { values = null; }
	}

	public class TextAsset : Object
	{
		byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return DecodeText(m_Bytes); } }
		public override string ToString() { return text; }
		internal static string DecodeText(byte[] b)
		{
			if (b == null) return null;
			if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
			if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE) return Encoding.Unicode.GetString(b, 2, b.Length - 2);
			if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF) return Encoding.BigEndianUnicode.GetString(b, 2, b.Length - 2);
			return Encoding.UTF8.GetString(b);
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		/// <summary>A TextAsset for dataPath/Resources/path(.txt|.bytes|...), else a prefab the host registered.</summary>
		public static Object Load(string path)
		{
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(Application.dataPath, "Resources", path + ext);
				// Each call reads the file again and returns a new TextAsset. Two loads of the
				// same path therefore give two distinct objects that compare unequal. Unity gives
				// back the same asset object while it stays loaded.
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return prefabs.TryGetValue(path, out GameObject go) && !Object.IsNull(go) ? go : null;
		}
		/// <summary>
		/// Frees nothing and returns an operation that is already done. Unity unloads assets that
		/// are no longer referenced and finishes the operation later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		/// <summary>Every object of the type: active, inactive and the registered prefabs.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type) { return Scene.ToArray(type, Scene.FindObjects(type, true)); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Scene.FindObjects(typeof(T), true).Cast<T>().ToArray(); }

		/// <summary>Host: makes prefab a loadable asset under name. It leaves the scene (no longer found, no
		/// messages) and counts as active, so Instantiate gives active copies; build it inactive so its
		/// scripts do not wake before.</summary>
		public static void RegisterPrefab(string name, GameObject prefab)
		{
			foreach (Transform t in Scene.Descendants(prefab.transform).ToList())
			{
				t.gameObject.isAsset = true;
				Scene.objects.Remove(t.gameObject);
				foreach (Component c in t.gameObject.components) if (c is MonoBehaviour mb) Scene.behaviours.Remove(mb);
			}
			prefab.m_Active = true;
			prefabs[name] = prefab;
		}
	}

	/// <summary>Downloads: file:// URLs and plain paths read local files; http(s) goes through HttpClient.</summary>
	public class WWW : IDisposable
	{
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
		readonly System.Threading.Tasks.Task<(byte[], string)> task;
		byte[] m_Bytes;
		string m_Error;
		bool m_Done;

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Uri uri;
			bool isFile = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile;
			if (isFile)
			{
				string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
				try { m_Bytes = File.ReadAllBytes(path); }
				catch (Exception ex) { m_Error = "Couldn't open file " + path + ": " + ex.Message; m_Bytes = new byte[0]; }
				m_Done = true;
				return;
			}
			task = Fetch(url, postData, headers);
		}

		static async System.Threading.Tasks.Task<(byte[], string)> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var req = new System.Net.Http.HttpRequestMessage(postData == null ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new System.Net.Http.ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
						{
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
				var resp = await client.SendAsync(req).ConfigureAwait(false);
				byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				string error = resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase;
				return (body, error);
			}
			catch (Exception ex)
			{
				return (new byte[0], ex.InnerException?.Message ?? ex.Message);
			}
		}

		/// <summary>In Unity a frame takes clock time, so a near server's answer is there by the next
		/// frame: the first question waits for the request (an error once the time-out passes).</summary>
		void Finish()
		{
			if (m_Done) return;
			var r = task.Wait(TimeSpan.FromSeconds(30)) ? task.Result : (new byte[0], "Request timeout");
			m_Bytes = r.Item1; m_Error = r.Item2;
			m_Done = true;
		}

		public bool isDone { get { Finish(); return m_Done; } }
		public string error { get { Finish(); return m_Error; } }
		public string text { get { Finish(); return TextAsset.DecodeText(m_Bytes); } }
		public void Dispose() { }

		/// <summary>No cache is kept: the bundle is read from the URL each time.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
	}
	#endregion

	#region Graphics state (no rendering)
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		int m_Width, m_Height;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width; m_Height = height; this.format = format;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(0.804f, 0.804f, 0.804f, 0.804f);
		}

		public override int width { get { return m_Width; } set { } }
		public override int height { get { return m_Height; } set { } }

		internal override Object CloneAsset() { Texture2D t = (Texture2D)base.CloneAsset(); t.pixels = (Color[])pixels.Clone(); return t; }

		int Wrap(int v, int size)
		{
			if (wrapMode == TextureWrapMode.Clamp) return Mathf.Clamp(v, 0, size - 1);
			v %= size; return v < 0 ? v + size : v;
		}

		public Color GetPixel(int x, int y) { return m_Width == 0 || m_Height == 0 ? Color.clear : pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) pixels[y * m_Width + x] = color; }
		/// <summary>
		/// Does nothing, since SetPixel already writes the very pixels that GetPixel and
		/// EncodeToPNG read. Unity needs Apply to upload the changes to the texture's GPU copy.
		/// </summary>
		public void Apply() { }

		/// <summary>PNG with the bottom row (y = 0) last, as Unity writes it.</summary>
		public byte[] EncodeToPNG()
		{
			var builder = BigGustave.PngBuilder.Create(m_Width, m_Height, true);
			for (int y = 0; y < m_Height; y++)
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = pixels[y * m_Width + x];
					builder.SetPixel(new BigGustave.Pixel(c.r, c.g, c.b, c.a, false), x, m_Height - 1 - y);
				}
			using (MemoryStream ms = new MemoryStream())
			{
				builder.Save(ms);
				return ms.ToArray();
			}
		}

		/// <summary>Reads a PNG into the texture, resizing it; false when the data is no PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			BigGustave.Png png;
			// Only PNG data loads here. Any other data, JPEG included, returns false and leaves
			// the texture's size and pixels unchanged. Unity's LoadImage also reads JPEG.
			try { png = BigGustave.Png.Open(data); }
			catch (Exception) { return false; }
			m_Width = png.Width; m_Height = png.Height;
			pixels = new Color[m_Width * m_Height];
			for (int y = 0; y < m_Height; y++)
				for (int x = 0; x < m_Width; x++)
				{
					var p = png.GetPixel(x, m_Height - 1 - y);
					pixels[y * m_Width + x] = new Color32(p.R, p.G, p.B, p.A);
				}
			return true;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader object with that name, so an unknown name never gives null,
		/// and two calls give two different objects. Unity returns null when no shader of that name
		/// is known.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal Dictionary<string, float> floats = new Dictionary<string, float>();
		public Shader shader;
		public int renderQueue = -1;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; colors["_Color"] = Color.white; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name; renderQueue = source.renderQueue;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			floats = new Dictionary<string, float>(source.floats);
		}
		internal override Object CloneAsset() { return new Material(this); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.clear; }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		/// <summary>
		/// Only properties set on this material count, including those copied from a source
		/// material and the _Color that the Shader constructor sets. A new material therefore
		/// answers false for _MainTex until SetTexture or mainTexture sets it. Unity asks the
		/// material's shader, whatever has been set.
		/// </summary>
		public bool HasProperty(string propertyName) { return colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName) || floats.ContainsKey(propertyName); }
	}

	public class MeshFilter : Component
	{
	}

	/// <summary>Renderer state only: enabled and the materials (material makes a per-renderer copy, as in Unity).</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_Shared;
		bool m_Instanced;

		public Material sharedMaterial { get { return m_Shared; } set { m_Shared = value; m_Instanced = false; } }
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					m_Shared = m_Shared != null ? new Material(m_Shared) { name = m_Shared.name + " (Instance)" } : new Material((Shader)null);
					m_Instanced = true;
				}
				return m_Shared;
			}
			set { m_Shared = value; m_Instanced = true; }
		}
		internal override void OnCloned() { m_Instanced = false; }
	}
	public class MeshRenderer : Renderer { }

	public partial class Component
	{
		/// <summary>Called on a copy made by Instantiate, to drop per-instance state.</summary>
		internal virtual void OnCloned() { }
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>The sphere this collider is cast against: centre and world radius.</summary>
		internal virtual bool Sphere(out Vector3 centre, out float radius)
		{
			centre = transform.position;
			Vector3 s = transform.lossyScale;
			// Unity casts against the collider's real shape. Here every collider but a BoxCollider
			// is cast as a sphere around the transform's position, with a radius of half the
			// largest absolute lossy scale component. For example, scale (2, 1, 1) gives radius 1,
			// whatever the mesh.
			radius = 0.5f * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			return true;
		}

	}

	/// <summary>Cast against as a sphere: centre = the transform's position, radius = radius (when set above 0)
	/// or 0.5 × the largest lossy scale component (Unity's unit sphere mesh).</summary>
	public class MeshCollider : Collider
	{
		public float radius;
		internal override bool Sphere(out Vector3 centre, out float r)
		{
			base.Sphere(out centre, out r);
			if (radius > 0f) { Vector3 s = transform.lossyScale; r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
			return true;
		}
	}

	/// <summary>Cast against as the box center ± size / 2 in the object's local frame (no texture coordinate).</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool Sphere(out Vector3 c, out float r) { c = Vector3.zero; r = 0f; return false; }

		internal bool CastBox(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tNear) { tNear = t1; axis = i; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar) return false;
			}
			if (axis < 0 || tNear < 0f || tNear > maxDistance) return false;
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			hit = new RaycastHit { point = ray.GetPoint(tNear), distance = tNear, collider = this };
			return true;
		}
	}

	public struct LayerMask
	{
		int m_Mask;
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		/// <summary>The hit of the ray with one collider (its sphere, or its box for a BoxCollider), from outside it; textureCoord is the
		/// equirectangular coordinate in the collider's local frame: u = 0.5 + atan2(x, -z) / 2π (longitude:
		/// 0.5 on local -z, which faces a default camera, growing towards +x; the seam on +z), v = 0.5 + asin(y) / π (latitude, 1 at local +y).</summary>
		internal static bool CastAgainst(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (!c.enabled || !c.gameObject.activeInHierarchy) return false;
			if (c is BoxCollider box) return box.CastBox(ray, maxDistance, out hit);
			if (!c.Sphere(out Vector3 centre, out float r) || r <= 0f) return false;
			Vector3 oc = ray.origin - centre;
			float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r;
			if (cc < 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t < 0f || t > maxDistance) return false;
			Vector3 p = ray.GetPoint(t);
			Vector3 n = (p - centre).normalized;
			Vector3 local = (Quaternion.Inverse(c.transform.rotation) * n).normalized;
			float u = 0.5f + Mathf.Atan2(local.x, -local.z) / (2f * Mathf.PI);
			float v = 0.5f + Mathf.Asin(Mathf.Clamp(local.y, -1f, 1f)) / Mathf.PI;
			// Unity gives a textureCoord only for a MeshCollider hit and Vector2.zero for other
			// colliders. Here every sphere hit gets the spherical coordinate, whatever the
			// collider type, while box hits keep zero.
			hit = new RaycastHit { point = p, distance = t, collider = c, textureCoord = new Vector2(u, v) };
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Scene.FindObjects(typeof(Collider), false).Cast<Collider>().ToList())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && CastAgainst(c, ray, maxDistance, out RaycastHit h)) hits.Add(h);
			// Hits come nearest first here, with at most one hit for each collider. Unity
			// documents the order of RaycastAll results as undefined.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
	}

	/// <summary>Projection from the camera's transform and the screen size; nothing is drawn.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		/// <summary>The normalized viewport rectangle on the screen.</summary>
		public Rect rect = new Rect(0, 0, 1, 1);
		float? m_Aspect;

		public static Camera main
		{
			get
			{
				List<Camera> cams = allCameras.ToList();
				// When no camera is tagged MainCamera, this falls back to an enabled camera on an
				// active object named "Main Camera". Unity's Camera.main looks only at the tag and
				// gives null when no enabled camera carries it.
				return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault(c => c.name == "Main Camera");
			}
		}
		public static Camera[] allCameras { get { return Scene.FindObjects(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToArray(); } }

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { return m_Aspect ?? (pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f); } set { m_Aspect = value; } }

		float HalfHeightAt(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = HalfHeightAt(v.z);
			Vector3 local = new Vector3((v.x * 2f - 1f) * hh * aspect, (v.y * 2f - 1f) * hh, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hh = HalfHeightAt(local.z);
			if (hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(local.x / (hh * aspect) * 0.5f + 0.5f, local.y / hh * 0.5f + 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return orthographic ? new Ray(near, transform.forward) : new Ray(near, near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}

	public class AnimationState
	{
		public string name;
		public float time, length;
		public bool enabled;
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	/// <summary>Plays nothing; keeps which state plays and its time (Stop rewinds, Play goes on from there).</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		List<AnimationState> states = new List<AnimationState>();

		AnimationState State(string n)
		{
			AnimationState s = states.FirstOrDefault(x => x.name == n);
			// A name with no state yet makes a new one here. It gets the default clip's length
			// when the names match, and 0 otherwise. Unity's indexer returns null for a name the
			// Animation has no clip for.
			if (s == null) { s = new AnimationState { name = n, length = clip != null && clip.name == n ? clip.length : 0f }; states.Add(s); }
			return s;
		}
		public AnimationState this[string name] { get { return State(name); } }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { return states.Any(s => s.name == name && s.enabled); }
		public bool Play() { return Play(clip != null ? clip.name : "Default"); }
		public bool Play(string animation)
		{
			foreach (AnimationState s in states) s.enabled = false;
			State(animation).enabled = true;
			// Always returns true here, and the named state starts even when no clip has that
			// name. Unity's Play returns false when there is no animation of that name to play.
			// Time never advances here, so a state plays until Stop or another Play.
			return true;
		}
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		public IEnumerator GetEnumerator() { if (clip != null) State(clip.name); return states.ToList().GetEnumerator(); }
		internal override void OnCloned() { states = states.Select(s => (AnimationState)s.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(s, null)).ToList(); }
	}

	/// <summary>Keeps its parameters; no state machine runs.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetBool(string name, bool value) { parameters[name] = value; }
		internal override void OnCloned() { parameters = new Dictionary<string, object>(parameters); }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; if (withChildren) foreach (ParticleSystem p in Children()) p.isPlaying = false; }
		IEnumerable<ParticleSystem> Children() { return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this); }
	}

	/// <summary>Plays nothing; keeps what would play.</summary>
	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying turns true even with no clip, and nothing ever turns it false again: nothing
		/// plays to an end here and there is no Stop. Unity's isPlaying goes false when the clip
		/// ends or the source is stopped.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	#endregion

	#region Immediate-mode GUI (draws nothing: keeps the texts of a pass; the host presses a button by its label)
	public class ScriptableObject : Object
	{
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// Every string gives a new default style here. Unity looks the name up among the styles of
		/// the current GUI.skin.
		/// </summary>
		public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
	}

	public class GUISkin : ScriptableObject
	{
	}

	public static class GUI
	{
		public static GUISkin skin { get; set; }
		/// <summary>Host: the texts of the labels and buttons drawn in the last OnGUI pass.</summary>
		public static readonly List<string> Drawn = new List<string>();
		internal static string pressed;
		/// <summary>Host: the button of that label, if the last pass drew it, is pressed in the next pass.</summary>
		public static bool HostPress(string label) { pressed = Drawn.Contains(label) ? label : null; return pressed != null; }
		public static void Label(Rect position, string text) { Drawn.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Drawn.Add(text); }
		public static bool Button(Rect position, string text) { Drawn.Add(text); return text == pressed; }
	}

	#endregion

	#region Touch-screen keyboard
	/// <summary>The on-screen keyboard; the host types into the open one with HostType and closes it with HostDone.</summary>
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }
		public bool wasCanceled { get; private set; }
		public TouchScreenKeyboardType type { get; private set; }
		public string placeholder { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			if (current != null && !current.done) { current.active = false; current.wasCanceled = true; current.done = true; }
			current = new TouchScreenKeyboard { text = text ?? "", active = true, type = keyboardType, placeholder = textPlaceholder };
			return current;
		}

		/// <summary>Host: types text at the end of the open keyboard's text (nothing when none is open).</summary>
		public static void HostType(string typed)
		{
			if (current != null && current.active && !current.done) current.text += typed;
		}
		/// <summary>Host: presses the keyboard's Done key: done, no longer active.</summary>
		public static void HostDone()
		{
			if (current == null || current.done) return;
			current.done = true;
			current.active = false;
		}
	}
	#endregion

	#region Android Java bridge
	public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

	/// <summary>Answers one Java class: member is the method or field name ("&lt;init&gt;" for the
	/// constructor), self is null for static members, args are the call's arguments (for Set, the value).</summary>
	public delegate object AndroidJavaHandler(AndroidJavaObject self, string member, object[] args);

	/// <summary>A Java object. There is no Android runtime: calls go on the Android platform to the handlers of
	/// AndroidClasses; a class without one is absent
	/// (GetRawClass is zero, calls throw).</summary>
	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, IntPtr> classIds = new Dictionary<string, IntPtr>();

		internal static void ClearRegistry() { classIds.Clear(); }
		/// <summary>Classes there whenever the platform is Android (Application.SetPlatform), filled by the stand-ins
		/// of the device and of the bundled Java libraries.</summary>
		public static readonly Dictionary<string, AndroidJavaHandler> AndroidClasses = new Dictionary<string, AndroidJavaHandler>();
		static bool Present(string className, out AndroidJavaHandler h)
		{
			h = null;
			return Application.platform == RuntimePlatform.Android && AndroidClasses.TryGetValue(className, out h);
		}

		public string className { get; private set; }

		protected AndroidJavaObject(string className, bool isClass) { this.className = className; }
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Handler(className)(this, "<init>", args ?? new object[0]);
		}

		static AndroidJavaHandler Handler(string className)
		{
			if (Present(className, out AndroidJavaHandler h)) return h;
			throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}

		protected virtual AndroidJavaObject Self { get { return this; } }

		static T Convert<T>(object r)
		{
			if (r == null) return default(T);
			if (r is T t) return t;
			return (T)System.Convert.ChangeType(r, typeof(T), CultureInfo.InvariantCulture);
		}

		public void Call(string methodName, params object[] args) { Handler(className)(Self, methodName, args ?? new object[0]); }
		public T GetStatic<T>(string fieldName) { return Convert<T>(Handler(className)(null, fieldName, new object[0])); }

		/// <summary>Zero when the class has no handler, as when no Android runtime is there.</summary>
		public IntPtr GetRawClass()
		{
			if (!Present(className, out _)) return IntPtr.Zero;
			if (!classIds.TryGetValue(className, out IntPtr id)) classIds[className] = id = new IntPtr(classIds.Count + 1);
			return id;
		}
		/// <summary>
		/// There is nothing to release here. Unity's Dispose frees the Java reference that the
		/// object holds.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
		protected override AndroidJavaObject Self { get { return null; } }
	}

	/// <summary>A C# implementation of a Java interface; Invoke dispatches a Java call to the method of that name.</summary>
	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface) { }
		public virtual object Invoke(string methodName, object[] args)
		{
			args = args ?? new object[0];
			MethodInfo m = Messages.Find(GetType(), methodName, args.Length);
			if (m == null) throw new AndroidJavaException("No such proxy method: " + GetType().Name + "." + methodName);
			try { return m.Invoke(this, args); }
			catch (TargetInvocationException ex) { throw ex.InnerException ?? ex; }
		}
	}
	#endregion
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
	}

	public class Text : Graphic
	{
		public string text = "";
	}
}

namespace UnityEngine
{
}
