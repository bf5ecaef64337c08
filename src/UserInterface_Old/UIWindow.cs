namespace UserInterface_Old
{
	/// <summary>
	/// A window of the old UI, pushed on and popped off UIManager's stack.
	/// </summary>
	public class UIWindow : Behavior
	{
		/// <summary>
		/// Destroyed when popped (windows made by CreateAndShowWindow); kept for reuse otherwise
		/// </summary>
		public bool destroyWhenClosed { get; set; }
	}
}
