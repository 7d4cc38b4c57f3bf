/*
 * Serves a small static list of filtered-word entries, built once on first request and logged when
 * loaded; each entry carries an id, a description and the word text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.interfaces;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Data.Mock
{
	public class MockNGWords
	{
		static List<INGWord> words;

		private static void Load()
		{
			Log.Info("Load NGWords From Mock Data");
			words = new List<INGWord>()
			{
				new MockNGWord(1, "tuna tuna", "Fuck"),
				new MockNGWord(2, "tuna tuna", "Sex"),
			};
			Log.Info("Finished " + words);
		}

		public static ReadOnlyCollection<INGWord> GetWords()
		{
			// The list is created on first call and reused afterwards, so every later call wraps
			// the same list without rebuilding it.
			if (words == null)
			{
				Load();
			}
			return words.AsReadOnly();
		}

	}

	public class MockNGWord : INGWord
	{
		public MockNGWord(int id, string description, string text)
		{
			Id = id;
			Description = description;
			Text = text;
		}

		public int Id { get; private set; }
		public string Description { get; private set; }
		public string Text { get; private set; }


		public override string ToString()
		{
			return base.ToString();
		}
	}

}
