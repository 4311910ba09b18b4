/*
 * Three file access modes (read, write and append), numbered 0 to 2.
 */
namespace ES3Internal
{
	#region ES3FileMode

	public enum ES3FileMode
	{
		Read,
		Write,
		Append
	}

	#endregion

}
