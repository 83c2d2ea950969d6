// Stand-in for the Unicode normalisation library (Talnovio.Mono.Globalization.Unicode.Normalization): hands on to .NET's own string.Normalize.
using System.Text;

namespace Talnovio.Mono.Globalization.Unicode
{
	public static class Normalization
	{
		/// <summary>
		/// Form codes: 0 = C, 1 = D, 2 = KC, 3 = KD.
		/// </summary>
		static readonly NormalizationForm[] m_Forms = { NormalizationForm.FormC, NormalizationForm.FormD, NormalizationForm.FormKC, NormalizationForm.FormKD };

		public static string Normalize(string s, int form)
		{
			return s.Normalize(m_Forms[form]);
		}

		public static bool IsNormalized(string s, int form)
		{
			return s.IsNormalized(m_Forms[form]);
		}
	}
}
