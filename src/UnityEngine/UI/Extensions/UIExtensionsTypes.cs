/*
 * Declares the enums and interfaces that the UI extension components share as settings and
 * contracts; only declarations live here.
 */
namespace UnityEngine.UI.Extensions
{
	public enum AutoCompleteSearchType { ArraySort, Linq }
	public enum GradientDir { Vertical, Horizontal, DiagonalLeftToRight, DiagonalRightToLeft }
	public enum GradientMode { Global, Local }
	public enum NavigationMode { Auto, Manual }
	public enum ResolutionMode { None, PerSegment, PerLine }

	public interface IBoxSelectable
	{
		bool selected { get; set; }
		bool preSelected { get; set; }
		/// <summary>
		/// This matches the transform member that Unity components already provide.
		/// </summary>
		Transform transform { get; }
	}

	/// <summary>
	/// Internal, so only code in this assembly can use it.
	/// </summary>
	internal interface IScrollSnap
	{
		void ChangePage(int page);
		void SetLerp(bool value);
		int CurrentPage();
		void StartScreenChange();
	}
}

namespace UnityEngine.UI.Extensions.ColorPicker
{
	public enum ColorValues { R, G, B, A, Hue, Saturation, Value }
}
