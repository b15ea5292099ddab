/*
 * Holds one autocomplete suggestion: the text that is shown, which ToString also returns, and the
 * keywords it can be matched on.
 */
namespace WPFAutoCompleteTextbox
{
    public class AutoCompleteEntry
    {
        private string[] keywordStrings;
        private string displayString;

        public string[] KeywordStrings
        {
            get
            {
                // Only a null array falls back to the display name. new AutoCompleteEntry("Dent",
                // null) yields {"Dent"}, but new AutoCompleteEntry("Dent") receives an empty
                // params array and keeps it empty.
                if (keywordStrings == null)
                {
                    keywordStrings = new string[] {displayString};
                }        

                return keywordStrings;
            }
        }

        public string DisplayName
        {
            get
            {
                return displayString;
            }
            set
            {
                displayString = value;
            }
        }


        public AutoCompleteEntry(string name, params string[] keywords)
        {
            displayString = name;
            keywordStrings = keywords;
        }


        public override string ToString()
        {
            return displayString;
        }
    }
}
