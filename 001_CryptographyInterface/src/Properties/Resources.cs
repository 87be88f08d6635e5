using System.Drawing;

namespace CryptographyInterface.Properties
{
	/// <summary>
	/// Картинки сетки сертификатов (пустые заглушки 16x16: исходных изображений нет).
	/// </summary>
	internal static class Resources
	{
		private static Bitmap _valid;
		private static Bitmap _invalid;

		internal static Bitmap Valid => _valid ?? (_valid = new Bitmap(16, 16));

		internal static Bitmap Invalid => _invalid ?? (_invalid = new Bitmap(16, 16));
	}
}
