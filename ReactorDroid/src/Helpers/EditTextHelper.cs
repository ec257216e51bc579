using Android.Widget;
using System;

namespace Reactor.Droid.Helpers
{
	/// <summary>
	/// Writes newString to the EditText with every space removed and puts the cursor where the
	/// first space was; for example, "ab c" becomes "abc" with the cursor at 2. Text without spaces
	/// is left untouched.
	/// </summary>
	public static class EditTextHelper
	{
		public static void RemoveWhiteSpace(EditText editText, string newString)
		{
			int position = newString.IndexOf(" ", StringComparison.Ordinal);
			if ( position >= 0 ) //Encontrou um espaco no text
			{
				editText.Text = newString.Replace(" ", "");
				editText.SetSelection(position);
			}
		}
    }
}
