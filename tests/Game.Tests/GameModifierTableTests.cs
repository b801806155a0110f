using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The build joins the game to the engine stand-in: a table built in a scene picks each row's default.</summary>
	public class GameModifierTableTests
	{
		static GameModifier AddOption(GameObject row, string name, bool isDefault)
		{
			GameModifier option = row.AddComponent<GameModifier>();
			option.info.name = (LocalizedTerm)name;
			option.info.isDefault = isDefault;
			return option;
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void TablePicksTheRowsDefaultOption(bool firstIsDefaultToo)
		{
			EngineHost.Reset();
			GameModifier first = null, second = null;
			EngineHost.RegisterScene("Table", () =>
			{
				GameObject table = new GameObject("Table");
				table.AddComponent<GameModifierTable>();
				GameObject row = new GameObject("Row");
				row.transform.SetParent(table.transform);
				row.AddComponent<GameModifierRow>();
				first = AddOption(row, "Off", firstIsDefaultToo);
				second = AddOption(row, "On", true);
			});
			UnityEngine.SceneManagement.SceneManager.LoadScene("Table");
			EngineHost.RunFrames(2);

			// Of two options marked default, the first one stands.
			GameModifier expected = firstIsDefaultToo ? first : second;
			GameModifierRow loaded = GameModifierTable.instance.rows[0];
			Assert.Same(expected, loaded.defaultModifier);
			Assert.Same(expected, loaded.selected[0]);
			Assert.True(expected.IsSelectedModifier());
		}
	}
}
