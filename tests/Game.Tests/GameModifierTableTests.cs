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
		public void TablePicksTheRowsDefaultOption()
		{
			EngineHost.Reset();
			GameModifier second = null;
			EngineHost.RegisterScene("Table", () =>
			{
				GameObject table = new GameObject("Table");
				table.AddComponent<GameModifierTable>();
				GameObject row = new GameObject("Row");
				row.transform.SetParent(table.transform);
				row.AddComponent<GameModifierRow>();
				AddOption(row, "Off", false);
				second = AddOption(row, "On", true);
			});
			UnityEngine.SceneManagement.SceneManager.LoadScene("Table");
			EngineHost.RunFrames(2);

			GameModifierRow loaded = GameModifierTable.instance.rows[0];
			Assert.Same(second, loaded.defaultModifier);
			Assert.Same(second, loaded.selected[0]);
			Assert.True(second.IsSelectedModifier());
		}
	}
}
