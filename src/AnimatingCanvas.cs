/*
 * Declares AnimatingCanvas, a FadingCanvas that adds nothing of its own.
 */
namespace TeltaNix.UI
{
	public class AnimatingCanvas : FadingCanvas
	{
	}
}
