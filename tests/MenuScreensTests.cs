/*
 * Drives the hub's armory, merchant, academy, tavern, keep and battle map with taps and drags by
 * object name, then checks the Database arrays and the MenuBrain fields the screens change. Every
 * test starts from At, which makes a save, restarts and continues it so the screen works on a
 * loaded game; the set-up hook then edits the Database before the screen opens. The y position of
 * a button or panel is how a test tells whether it was offered.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The hub's screens on a saved game continued in slot 1, first-visit tutorials already seen.</summary>
	public class MenuScreensTests
	{
		/// <summary>
		/// Found again on each use, so it refers to the menu object of the scene running now.
		/// </summary>
		static MenuBrain M { get { return (MenuBrain)GameObject.Find("menu").GetComponent("MenuBrain"); } }

		static string Text(TextPrint t) { return t.GetComponent<TextMesh>().text; }

		/// <summary>A new game saved in slot 1, the program started again, the slot continued, the set-up
		/// applied, then the screen tapped on the hub.</summary>
		static Game At(string screen, Action<Database> set = null)
		{
			// The first pass makes the save: tapping empty slot 1 starts a new game, saved two
			// seconds later, hence the 2.1 s wait.
			Game game = new Game();
			Engine.LoadNow(2);
			game.Run("wait 0.05", "tap menu_saveslot1", "wait 2.1");
			// Starting the Runner again on the same preferences file acts as a restart; the second
			// tap on slot 1 now continues the saved game.
			game.Runner.Start();
			Engine.LoadNow(2);
			game.Run("wait 0.05", "tap menu_saveslot1", "wait 2.1");
			Database db = game.DB;
			// Zeroed flags skip the first-visit tutorials, and heroes 0 to 3 with empty reserves
			// give every test the same roster.
			db.armoryFirstVisit = db.merchantFirstVisit = db.academyFirstVisit = db.keepFirstVisit = 0;
			db.party = new[] { 0, 1, 2, 3 };
			db.reserves[0] = db.reserves[1] = -1;
			if (set != null) set(db);
			// The set-up has already run, so the screen opens on the changed Database; the 0.3 s
			// wait covers the screen change.
			return game.Run("tap " + screen, "wait 0.3");
		}

		[Fact]
		public void ArmoryShowsComparesEquipsUnequipsAndUpgradesForGold()
		{
			using (Game game = At("armory"))
			{
				Database db = game.DB;
				MenuBrain m = M;
				// Selecting member 1 then bag slot 0 shows that item's name and description and a
				// comparison arrow against what the member wears.
				game.Run("tap armoryPortrait1", "tap inventoryIcon0");
				Assert.Equal(1, m.selectedPlayer);
				Assert.Equal("Cloth Robe", Text(m.itemNameText));
				Assert.Equal("Cloth Robe.", Text(m.itemDescText));
				Assert.Equal(0f, m.merchantArrows[5].position.y);    // worse than Shepherd's shield
				Assert.Equal(5f, m.merchantArrows[1].position.y);
				game.Run("drag inventoryIcon0 gearIcon20", "wait 0.5");     // armor on the weapon slot
				Assert.Equal(new[] { 1, 10 }, new[] { db.partyDB[1].gear[0], db.partyDB[1].gear[1] });
				// An item dropped on gear slot 2 is equipped and its bag slot left -1; dragging it
				// out puts it in bag slot 5, where it was dropped.
				game.Run("drag inventoryIcon1 gearIcon22", "wait 0.5");
				Assert.Equal(new[] { -1, 12 }, new[] { db.inventory[1], db.partyDB[1].gear[2] });
				game.Run("drag gearIcon22 inventoryIcon5", "wait 0.5");
				Assert.Equal(new[] { 12, -1 }, new[] { db.inventory[5], db.partyDB[1].gear[2] });

				// Cancel keeps 100 gold and weapon 1; Okay spends 90, from 100 to 10, and swaps
				// item 1 for 27, whose name the panel then shows.
				game.Run("tap gearIcon20", "tap upgradeButton", "wait 0.1", "tap upgradeCancel", "wait 0.3");
				Assert.Equal(new[] { 100, 1 }, new[] { db.gold, db.partyDB[1].gear[0] });
				game.Run("tap upgradeButton", "wait 0.1", "tap upgradeOkay", "wait 0.3");
				Assert.Equal(new[] { 10, 27 }, new[] { db.gold, db.partyDB[1].gear[0] });
				Assert.Equal("Fine Fighter Weapon", Text(m.itemNameText));
			}
		}

		[Fact]
		public void MerchantBuysIntoTheFirstFreeSlotRefusesWhatTheGoldCannotPayAndSellsAtHalf()
		{
			using (Game game = At("merchant", db => db.merchant = new[] { 28, 12, -1, -1, -1, -1, -1, -1 }))
			{
				Database db = game.DB;
				MenuBrain m = M;
				// Buying stock slot 0 for 80 (100 to 20) fills the first free bag slot, index 3,
				// and sets that stock slot to -1.
				game.Run("tap stockIcon20");
				Assert.Equal("Heavy Plate", Text(m.itemNameText2));
				game.Run("tap vendorButton", "wait 0.1", "tap vendorOkay", "wait 0.3");
				Assert.Equal(20, db.gold);
				Assert.Equal(new[] { 11, 12, 24, 28, -1 }, db.inventory[..5]);
				Assert.Equal(-1, db.merchant[0]);
				game.Run("tap stockIcon21");                              // 30 gold, 20 in hand
				Assert.Equal(5f, m.vendorButton.position.y);
				// Selling bag slot 0 pays 5 (20 to 25); dropping bag slot 1 on the stock pays 15,
				// half of that item's 30, bringing gold to 40.
				game.Run("tap storeIcon0", "tap vendorButton", "wait 0.1", "tap vendorOkay", "wait 0.3");
				Assert.Equal(25, db.gold);
				Assert.Equal(-1, db.inventory[0]);
				game.Run("drag storeIcon1 stockIcon21", "wait 0.5", "tap vendorButton", "wait 0.1", "tap vendorOkay", "wait 0.3");
				Assert.Equal(new[] { 40, -1 }, new[] { db.gold, db.inventory[1] });
			}
		}

		[Fact]
		public void AcademyKeepsTheChoicesThatTheMembersLevelOpens()
		{
			using (Game game = At("academy", db => db.partyDB[3].level = 10))
			{
				Player orrin = game.DB.partyDB[3];
				// At level 10 the picks on icons 2 and 3 are kept; the later picks of 1 and 4
				// leave abilities 1, 2, 0 and passive -1, and locked icon 5 changes nothing and is
				// named ???.
				game.Run("tap academyPortrait3", "tap skillIcon2", "tap skillIcon3");
				Assert.Equal(new[] { 1, 3, 0 }, orrin.abilities);
				Assert.Equal(1, orrin.passives[0]);
				game.Run("tap skillIcon1", "tap skillIcon4", "tap skillIcon5");     // 5 opens at level 15
				Assert.Equal(new[] { 1, 2, 0 }, orrin.abilities);
				Assert.Equal(-1, orrin.passives[0]);
				Assert.Equal("???", Text(M.skillNameText));
			}
		}

		[Fact]
		public void TavernPagesHiresIntoTheReservesWhenThePartyIsFullAndRefusesWithoutTheGold()
		{
			using (Game game = At("tavern"))
			{
				Database db = game.DB;
				game.Run("tap rightArrow", "tap leftArrow", "tap leftArrow");
				Assert.Equal(9, M.selectedPlayer);                       // wrapped round to the last hero
				// Hiring hero 9 costs 60 (100 to 40); with all four party slots taken the hero
				// goes to reserve slot 0.
				game.Run("tap hireButton", "wait 0.3", "tap hireOkay", "wait 0.3");
				Assert.Equal(40, db.gold);
				Assert.True(db.partyDB[9].recruited);
				Assert.Equal(new[] { 9, -1 }, db.reserves[..2]);
				game.Run("tap rightArrow", "tap rightArrow", "tap hireButton", "wait 0.3");     // Fenn, 50 gold
				// With 40 gold against 50 the hire is refused: the hire screen is left at y 7 and
				// hero 6 stays unrecruited.
				Assert.Equal(7f, M.hireScreen.position.y);
				Assert.False(db.partyDB[6].recruited);
			}
		}

		[Fact]
		public void KeepBenchesMembersButNeverTheLastAndBringsAReserveBack()
		{
			using (Game game = At("keep"))
			{
				Database db = game.DB;
				// Benching from the back stops at member 0, the last one, and each benched hero
				// joins the reserves in tap order: 3, 2, 1.
				game.Run("tap PartyButton4", "tap PartyButton3", "tap PartyButton2", "tap PartyButton1");
				Assert.Equal(new[] { 0, -1, -1, -1 }, db.party);
				Assert.Equal(new[] { 3, 2, 1, -1 }, db.reserves[..4]);
				// Reserve icon 0 returns hero 3 to the first free party slot, and the remaining
				// reserves move up one.
				game.Run("tap keepIcon0");
				Assert.Equal(new[] { 0, 3, -1, -1 }, db.party);
				Assert.Equal(new[] { 2, 1, -1 }, db.reserves[..3]);
			}
		}

		[Fact]
		public void MapShowsALevelTravelsThroughAnOpenArrowRefusesALockAndStartsTheBattle()
		{
			using (Game game = At("battle", db => db.levelDB[0].whichLevel[0].complete = db.levelDB[0].whichLevel[1].complete = true))
			{
				Database db = game.DB;
				MenuBrain m = M;
				// With map 0's first two levels complete, a completed level shows its name and the
				// battle button at y 0; the right arrow reaches map 1 within 0.8 s.
				game.Run("tap Checkbox(Clone)");
				Assert.Equal("Meadow Edge", Text(m.levelNameText));
				Assert.Equal(0f, m.battleButton.position.y);
				game.Run("tap ArrowRight(Clone)", "wait 0.8");
				Assert.Equal(1, m.currentMap);
				// A locked level shows ??? and moves the battle button to y 8.
				game.Run("tap Lock(Clone)");
				Assert.Equal("???", Text(m.levelNameText));
				Assert.Equal(8f, m.battleButton.position.y);
				game.Run("tap Skullface(Clone)");
				Assert.Equal("Forest Path", Text(m.levelNameText));
				Assert.Equal("Forest Path.", Text(m.levelDescText));
				// Gold set just before the start must appear in slot 1's stored gold, so starting
				// a battle saves the game.
				db.gold = 345;
				game.Run("tap sword");
				// Scene 4 loads 1.5 to 2 s after the sword tap, holding map 1, level 0 and
				// transferLevel 3.
				Assert.InRange(game.WaitForLevel(4, 2f), 1.5f, 2f);
				Assert.Equal(new[] { 1, 0, 3 }, new[] { db.currentMap, db.whichLevel, db.transferLevel });
				Assert.Equal(345, PlayerPrefs.GetInt("1gold"));
			}
		}

		[Fact]
		public void EquipSlotsRefuseAnotherClassAndTheWeaponSlotIsNeverEmptied()
		{
			using (Game game = At("armory", db => db.inventory[3] = 28))
			{
				Database db = game.DB;
				game.Run("drag inventoryIcon3 gearIcon21", "wait 0.5");     // plate on the cleric
				// Refused: member 0, the one selected on opening, keeps 11 and the plate stays in
				// bag slot 3.
				Assert.Equal(new[] { 28, 11 }, new[] { db.inventory[3], db.partyDB[0].gear[1] });
				// For member 1 the plate fits and swaps with the worn 10, which lands in bag slot
				// 3.
				game.Run("tap armoryPortrait1", "drag inventoryIcon3 gearIcon21", "wait 0.5");
				Assert.Equal(new[] { 10, 28 }, new[] { db.inventory[3], db.partyDB[1].gear[1] });
				// Dragging the weapon out is refused: bag slot 5 stays -1 and the member keeps
				// weapon 1.
				game.Run("drag gearIcon20 inventoryIcon5", "wait 0.5");
				Assert.Equal(new[] { -1, 1 }, new[] { db.inventory[5], db.partyDB[1].gear[0] });
			}
		}

		[Fact]
		public void AnUpgradeIsOfferedOnlyForOneAndAHalfTimesTheUpgradedItemsPrice()
		{
			using (Game game = At("armory", db => db.gold = 89))
			{
				MenuBrain m = M;
				// The price shown is 90, 1.5 times a 60-gold upgraded item; at 89 gold the button
				// stays at y 5, and only once gold is 90 does a new tap bring it to -2.55.
				game.Run("tap armoryPortrait1", "tap gearIcon20");
				Assert.Equal(": 90", Text(m.priceText));
				Assert.Equal(5f, m.upgradeButton.position.y);
				game.DB.gold = 90;
				game.Run("tap gearIcon20");
				Assert.Equal(-2.55f, m.upgradeButton.position.y);
			}
		}

		[Fact]
		public void AFullBagRefusesABuyUntilAnItemIsSoldByDroppingItOnTheParty()
		{
			using (Game game = At("merchant", db => { Array.Fill(db.inventory, 11); db.merchant[0] = 12; }))
			{
				Database db = game.DB;
				MenuBrain m = M;
				// With no free bag slot the buy is refused even though 100 gold covers the 30.
				game.Run("tap stockIcon20");
				Assert.Equal(5f, m.vendorButton.position.y);
				// Dropping bag slot 4 on the party sells it for 5 (100 to 105) and frees that
				// slot, which the next buy fills: 105 - 30 = 75.
				game.Run("drag storeIcon4 merchantParty", "wait 0.1", "tap vendorOkay", "wait 0.3");
				Assert.Equal(new[] { 105, -1 }, new[] { db.gold, db.inventory[4] });
				game.Run("tap stockIcon20", "tap vendorButton", "wait 0.1", "tap vendorOkay", "wait 0.3");
				Assert.Equal(new[] { 75, 12 }, new[] { db.gold, db.inventory[4] });
			}
		}

		[Fact]
		public void AHireTakesTheFirstFreePartySlotBeforeTheReserves()
		{
			using (Game game = At("tavern", db => db.party = new[] { 0, 1, -1, -1 }))
			{
				// The hire lands in party slot 2, the first -1, and not in the reserves.
				game.Run("tap hireButton", "wait 0.3", "tap hireOkay", "wait 0.3");
				Assert.Equal(new[] { 0, 1, 4, -1 }, game.DB.party);
				Assert.Equal(-1, game.DB.reserves[0]);
			}
		}

		[Fact]
		public void BenchingShiftsTheLaterMembersUpAndTakingAReserveClosesTheGap()
		{
			using (Game game = At("keep"))
			{
				Database db = game.DB;
				// PartyButton2 benches hero 1 and shifts 2 and 3 up to 0, 2, 3, -1; PartyButton1
				// then benches hero 0, leaving 2, 3, -1, -1 and reserves 1, 0.
				game.Run("tap PartyButton2", "tap PartyButton1");
				Assert.Equal(new[] { 2, 3, -1, -1 }, db.party);
				Assert.Equal(new[] { 1, 0, -1 }, db.reserves[..3]);
				// Hero 1 from reserve 0 fills party slot 2, and hero 0 moves up to reserve 0.
				game.Run("tap keepIcon0");
				Assert.Equal(new[] { 2, 3, 1, -1 }, db.party);
				Assert.Equal(new[] { 0, -1 }, db.reserves[..2]);
			}
		}

		[Fact]
		public void AStageOpensWithItsPrerequisiteABackArrowAlwaysAndEveryMapFitsTheView()
		{
			using (Game game = At("battle"))
			{
				Database db = game.DB;
				MenuBrain m = M;
				// The names of the first four map icons tell each icon's kind.
				Func<string[]> icons = () => Array.ConvertAll(m.mapIcons[..4], t => t.name);
				Assert.Equal(new[] { "Skullface(Clone)", "Lock(Clone)", "Lock(Clone)", "Lock(Clone)" }, icons());
				// Renaming the fourth icon, a lock, gives it a tap target; the map stays 0, so a
				// lock does not travel.
				m.mapIcons[3].name = "toForest";
				game.Run("tap toForest", "wait 0.8");
				Assert.Equal(0, m.currentMap);
				// Completing levels 0 and 1 opens level 2, shown as Crown, and adds a right arrow
				// once UpdateInventory redraws.
				db.levelDB[0].whichLevel[0].complete = db.levelDB[0].whichLevel[1].complete = true;
				m.UpdateInventory();
				Assert.Equal(new[] { "Checkbox(Clone)", "Checkbox(Clone)", "Crown(Clone)", "ArrowRight(Clone)" }, icons());

				// From map 1 the left arrow leads back to map 0.
				m.currentMap = 1;
				m.UpdateInventory();
				game.Run("wait 0.05", "tap ArrowLeft(Clone)", "wait 0.8");
				Assert.Equal(0, m.currentMap);
				// With every level complete, each map's icons must lie within 6 of x 20, the
				// battle screen's camera x, and within 4.5 of y 0.
				foreach (Map map in db.levelDB) foreach (Level level in map.whichLevel) level.complete = true;
				for (m.currentMap = 0; m.currentMap < 4; m.currentMap++)
				{
					m.UpdateInventory();
					game.Run("wait 0.05");
					Assert.All(m.mapIcons, t => Assert.True(t == null || Mathf.Abs(t.position.x - 20f) < 6f && Mathf.Abs(t.position.y) < 4.5f));
				}
			}
		}
	}
}
