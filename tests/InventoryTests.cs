using UnityEngine;
using PixelCrushers.DialogueSystem;
using Xunit;

/// <summary>The inventory panel, and what the level's chain (LevelTests) leaves out: refusals and items sent back.</summary>
public class InventoryTests
{
	private static InventoryManager Inventory { get { return InventoryManager.GetInstance(); } }

	private static void Give(string item)
	{
		Inventory.addToCurrentPlayerInventory(item, Resources.Load("Prefabs/items/" + item + "2D") as GameObject);
	}

	[Fact]
	public void InventoryPanelOpensClosesAndFollowsTheCurrentCharacter()
	{
		Play play = Plays.InLevel();
		play.Do("click ficelle", "click baton", "wait 2", "click continueButton");
		string opened = play.Do("click inventoryButton", "look");
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(opened, "onInventoryOpen"));
		Assert.Contains("button baton2D(Clone)", opened);
		Assert.DoesNotContain("button inventoryButton", opened);
		Assert.True(Plays.Get<UIButton>("inventoryCloseButton").enabled);
		Assert.Contains("[audio] onInventoryClose", play.Do("click inventoryCloseButton"));
		Assert.Equal(0f, Plays.Get<UIWidget>("inventoryContainer").alpha);

		play.Do("click inventoryButton", "drag ficelle2D LolaButton", "click LolaButton");
		Assert.Equal("Lola", Inventory.currentPlayer);
		Assert.Equal(0f, Plays.Get<UIWidget>("inventoryContainer").alpha);
		Assert.True(Plays.Get<UISprite>("LolaIconOn").enabled);
		Assert.False(Plays.Get<UISprite>("AngeloIconOn").enabled);
		string lolas = play.Do("click inventoryButton", "look");
		Assert.Contains("button ficelle2D(Clone)", lolas);
		Assert.DoesNotContain("baton2D", lolas);

		play.Do("click AngeloButton", "click VictorButton");
		Assert.Equal("Angelo", Inventory.currentPlayer);
	}

	[Fact]
	public void RefusedItemsStayWithTheirOwnerAndGoBackToTheInventory()
	{
		Play play = Plays.InLevel();
		// During a conversation a touch picks nothing.
		DialogueManager.StartConversation("OUTRO");
		Assert.DoesNotContain("pick bouton", play.Do("click bouton"));
		play.Do("click continueButton");

		Plays.WalkIntoTheKitchen(play);
		Give("bouton");
		Give("ficelle");
		play.Do("click inventoryButton");
		string refused = play.Do("drag bouton2D Papi");
		Assert.Contains("cancel drop (target avatar do not require item) : bouton", refused);
		Assert.Contains("[audio] onItemBackToInventory", refused);
		Assert.Equal("Angelo", DialogueLua.GetItemField("bouton", "inInventory").AsString);
		Assert.Contains("Angelo : Il faut la clé", play.Do("drag ficelle2D serrure"));
		Assert.Contains("backInInventory", play.Do("drag ficelle2D inventoryContainer"));
		Assert.NotNull(GameHost.Find("inventoryGrid/ficelle2D"));
	}

	[Fact]
	public void CraftingFailsAndSwaps()
	{
		// bouton is in no recipe, but ficelle is: the recipe opens and fails.
		Play failing = Plays.InLevel();
		failing.Do("click ficelle", "click bouton", "wait 2", "click inventoryButton");
		string failure = failing.Do("drag bouton2D ficelle2D", "wait 3");
		Assert.Contains("new recipe : canne", failure);
		Assert.Contains("[audio] onCraftFailure", failure);
		Assert.NotNull(GameHost.Find("inventoryGrid/bouton2D"));
		Assert.NotNull(GameHost.Find("inventoryGrid/ficelle2D"));

		// Two buttons in the panel trade places and the recipe is checked again.
		failing.Do("drag bouton2D ficelle2D");
		string swap = failing.Do("drag bouton2D ficelle2D");
		Assert.DoesNotContain("new recipe", swap);
		Assert.Contains("[audio] onCraftFailure", swap);
	}

	[Fact]
	public void ALongRecipeShowsAZoneEachAndGivesWayToAnother()
	{
		Play play = Plays.InLevel();
		Recipe("cinq", "ficelle", "baton", "canne", "cle", "bouton");
		Recipe("trois", "cle", "lampe", "bouton");
		foreach (string item in new[] { "ficelle", "baton", "cle", "lampe" }) Give(item);
		// The baton in hand opens the kitchen door's line first.
		play.Do("click inventoryButton", "click continueButton");
		Assert.Contains("new recipe : cinq", play.Do("drag ficelle2D baton2D"));
		Assert.Equal(6, GameHost.Find("craftContainer").GetComponentsInChildren<CraftDropZone>().Length);
		Assert.Contains("new recipe : trois", play.Do("drag lampe2D cle2D"));
		Assert.Equal(4, GameHost.Find("craftContainer").GetComponentsInChildren<CraftDropZone>().Length);
		Assert.NotNull(GameHost.Find("inventoryGrid/ficelle2D"));
	}

	private static void Recipe(string name, params string[] items)
	{
		CraftRecipe recipe = new GameObject(name).AddComponent<CraftRecipe>();
		recipe.transform.parent = Inventory.recipesContainer.transform;
		recipe.ingredients = System.Array.ConvertAll(items, item => (Resources.Load("Prefabs/items/" + item + "2D") as GameObject).GetComponent<InventoryButton>());
	}

	[Fact]
	public void HandOverRules()
	{
		Play play = Plays.InLevel();
		Plays.WalkIntoTheKitchen(play);
		Give("bouton");
		Give("ficelle");
		play.Do("click inventoryButton");
		// Giving to the owner only uses the item.
		Assert.Contains("usingbouton on Angelo", play.Do("drag bouton2D AngeloButton"));
		Assert.Equal("Angelo", DialogueLua.GetItemField("bouton", "inInventory").AsString);
		// An NPC takes only what it needs to find; a child takes anything.
		Assert.False(Inventory.isObjectTransferable("bouton", "Papi"));
		Assert.True(Inventory.isObjectTransferable("canne", "Papi"));
		Assert.True(Inventory.isObjectTransferable("bouton", "Lola"));
		// A drop zone on an avatar keeps its state on the avatar.
		DropZone onLola = GameHost.Find("Lola").AddComponent<DropZone>();
		play.Do("wait 0.1");
		onLola.currentState = true;
		Assert.True(Plays.Get<GameAvatar>("Lola").isOff);
		// A zone with no required item takes anything.
		Plays.Get<DropZone>("serrure").requiredItem = null;
		Assert.Contains("droping/using (not required) item : ficelle", play.Do("drag ficelle2D serrure"));
	}
}
