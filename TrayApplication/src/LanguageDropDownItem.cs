using System.Globalization;

namespace TrayApplication
{
	/// <summary>
	/// An entry of the language drop-down: shows the culture's display name, stands for its name.
	/// </summary>
	public class LanguageDropDownItem
	{
		public LanguageDropDownItem(CultureInfo cultureInfo)
		{
			Name = cultureInfo.DisplayName;
			Value = cultureInfo.Name;
		}

		public string Name { get; private set; }

		public string Value { get; private set; }

		public string ToCultureCode()
		{
			return Value;
		}
	}
}
