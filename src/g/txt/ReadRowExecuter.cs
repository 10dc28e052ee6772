namespace g.txt
{
	/// <summary>
	/// Fills one parsed row from the tab-separated fields of a line.
	/// </summary>
	public delegate void ReadRowExecuter(TxtRow row, string[] fieldsName, string[] data);
}
