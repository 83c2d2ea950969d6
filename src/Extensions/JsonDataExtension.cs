using LitJson;

namespace Extensions
{
	public static class JsonDataExtension
	{
		/// <summary>
		/// Whether the data is a JSON object that holds the key; false for any other kind of data.
		/// </summary>
		public static bool HasValue(this JsonData data, string key)
		{
			return data != null && data.IsObject && data.ContainsKey(key);
		}
	}
}
