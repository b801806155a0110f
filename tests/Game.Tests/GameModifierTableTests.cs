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

		[Fact]
		public void TablePicksTheRowsFirstDefaultOption()
		{
			EngineHost.Reset();
			GameModifier first = null;
			EngineHost.RegisterScene("Table", () =>
			{
				GameObject table = new GameObject("Table");
				table.AddComponent<GameModifierTable>();
				GameObject row = new GameObject("Row");
				row.transform.SetParent(table.transform);
				row.AddComponent<GameModifierRow>();
				AddOption(row, "Off", false);
				first = AddOption(row, "On", true);
				AddOption(row, "Max", true);
			});
			UnityEngine.SceneManagement.SceneManager.LoadScene("Table");
			EngineHost.RunFrames(2);

			// Of the two options marked default, the first one stands, not the row's first option.
			GameModifierRow loaded = GameModifierTable.instance.rows[0];
			Assert.Same(first, loaded.defaultModifier);
			Assert.Same(first, loaded.selected[0]);
			Assert.True(first.IsSelectedModifier());
		}
	}
}
