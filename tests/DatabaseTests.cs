/*
 * Checks the Database component through a running Game: a save read back by a second Game on the
 * same preferences file, merchant stock drawn under fixed random seeds, and which quits write a
 * save.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class DatabaseTests
	{
		[Fact]
		public void SaveLastsAcrossARestart()
		{
			using (Game game = new Game())
			{
				Database db = game.DB;
				db.whichSaveSlot = 2;
				db.gold = 345;
				db.partyDB[1].level = 7;
				db.inventory[5] = 27;
				db.levelDB[3].whichLevel[11].complete = true;
				db.save();
				game.Run("wait 0.1");

				Game again = new Game(game.PrefsFile);
				Database loaded = again.DB;
				// The second Game shows the default 100 gold until load runs, so the later values
				// can only come from slot 2's save.
				Assert.Equal(100, loaded.gold);
				loaded.whichSaveSlot = 2;
				loaded.load();
				Assert.Equal(345, loaded.gold);
				Assert.Equal(7, loaded.partyDB[1].level);
				Assert.Equal(27, loaded.inventory[5]);
				Assert.True(loaded.levelDB[3].whichLevel[11].complete);
				Assert.Equal(1, PlayerPrefs.GetInt("2saveExists"));
			}
		}

		[Fact]
		public void MerchantStocksThreeToEightItemsFromTablesThatFit()
		{
			using (Game game = new Game())
			{
				Database db = game.DB;
				db.partyDB[4].recruited = true;
				db.partyDB[4].level = 20;      // only the second table covers level 20
				// Forty fixed seeds make each draw repeatable; stock fills a prefix of the array
				// and -1 marks every slot after it.
				for (int seed = 0; seed < 40; seed++)
				{
					Random.InitState(seed);
					db.populateMerchant();
					int stocked = db.merchant.Count(i => i != -1);
					Assert.InRange(stocked, 3, 8);
					Assert.All(db.merchant.Take(stocked), i => Assert.Contains(i, db.lootTables[1].tableContents));
					Assert.All(db.merchant.Skip(stocked), i => Assert.Equal(-1, i));
				}
			}
		}

		[Fact]
		public void QuitSavesOnlyAPlayedGameOutsideSlotZero()
		{
			using (Game game = new Game())
			{
				game.DB.whichSaveSlot = 3;
				game.Runner.Quit();
				// An untouched game is a fresh boot, so this quit writes nothing, and slot 0 is
				// refused even once played.
				Assert.Equal(0, PlayerPrefs.GetInt("3saveExists"));

				game.DB.freshBoot = false;
				game.DB.whichSaveSlot = 0;
				game.Runner.Quit();
				Assert.Equal(0, PlayerPrefs.GetInt("0saveExists"));

				game.DB.whichSaveSlot = 3;
				game.Runner.Quit();
				Assert.Equal(1, PlayerPrefs.GetInt("3saveExists"));
			}
		}
	}
}
