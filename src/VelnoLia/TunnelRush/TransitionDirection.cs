namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Direction of a menu transition: Forward opens deeper into the menu chain, Backward returns.
	/// </summary>
	public enum TransitionDirection
	{
		Forward,
		Backward
	}
}
