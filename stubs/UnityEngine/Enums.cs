// Stands in for UnityEngine's enums and small input/layer structs: KeyCode, TouchPhase, Touch, LayerMask, GUI/text/texture/platform enums.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		A = 97, C = 99, L = 108, O = 111, P = 112, Q = 113, X = 120, Z = 122,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift
	}

	/// <summary>
	/// Unity's TouchPhase also has Stationary and Canceled, so Ended is 2 here instead of 3.
	/// </summary>
	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public struct LayerMask
	{
		public int value { get; set; }

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
	}

	public enum FontStyle { Normal, Bold }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight }

	public enum ScaleMode { StretchToFill }

	public enum TextureFormat { ARGB32 = 5, DXT5 = 12 }

	public enum PrimitiveType { Cube }

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum EventType { Repaint = 7 }
}
