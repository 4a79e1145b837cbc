namespace ServiceTechnician
{
	/// <summary>
	/// One spinner entry: the code behind it and the name shown.
	/// </summary>
	public class CItem
	{
		public string ID { get; set; }

		public string Values { get; set; }

		public override string ToString ()
		{
			return Values;
		}
	}
}
