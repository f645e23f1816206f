using System;
using System.IO;
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;

namespace Tests
{
    // One class, so that no two tests share the host's static world at once.
    public class JobTests
    {
        /// <summary>
        /// The first dealer's spot, as the first test asserts; goto puts the player exactly there.
        /// </summary>
        private const string AtDowntownDealer = "goto -23.56845 -1495.025 29.34456";

        /// <summary>
        /// xUnit makes a new instance for every test, so this reloads the script onto an empty
        /// world, a zeroed clock and a new player before each test.
        /// </summary>
        public JobTests()
        {
            Host.Load(typeof(Grand_Theft_Smugglers.Main).Assembly);
        }

        /// <summary>
        /// Points the console at a new writer, so the returned text holds only what these commands
        /// printed, notifications included; output goes to that writer until the next call replaces
        /// it.
        /// </summary>
        private static string Do(params string[] lines)
        {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            foreach (string line in lines)
            {
                Host.Command(line);
            }
            return output.ToString();
        }

        /// <summary>
        /// Opens the phone, dials the contact highlighted on opening (the first one) and waits long
        /// enough for it to answer, which leaves the delivery menu open.
        /// </summary>
        private static string CallDealer()
        {
            return Do("press Phone", "press PhoneSelect", "wait 2000");
        }

        [Fact]
        public void DealersAreHeldAtTheirSpotsWithNamedDrugBlips()
        {
            // Load creates no peds, so one frame lets the script's first tick spawn the dealers
            // and their blips before they are read.
            Host.Frame();
            Ped[] peds = World.GetAllPeds();
            Assert.Equal(new[] { new Vector3(-23.56845f, -1495.025f, 29.34456f), new Vector3(1712.466f, 3844.689f, 34.0882f), new Vector3(-22.34695f, 6552.106f, 30.931f) }, peds.Select(ped => ped.Position));
            Assert.All(peds, ped => Assert.True(ped.IsInvincible && ped.IsPersistent));

            // Moving a dealer off its spot and running a frame shows that the tick puts it back
            // and turns it to its heading.
            peds[2].Position = new Vector3(0, 0, 0);
            Host.Frame();
            Assert.Equal(new Vector3(-22.34695f, 6552.106f, 30.931f), peds[2].Position);
            Assert.Equal(41.8627f, peds[2].Heading);

            Blip[] blips = World.GetActiveBlips();
            Assert.Equal(new[] { "Downtown Dealer", "Strawberry Dealer", "Paleto Bay Dealer" }, blips.Select(blip => blip.Name));
            Assert.All(blips, blip => Assert.True(blip.IsShortRange && blip.Sprite == BlipSprite.Drugs));
        }

        [Fact]
        public void BuyMenuOpensOnlyNearADealer()
        {
            // Near the dealer the buy menu is drawn with its first good highlighted; at the origin
            // the menu is not drawn at all.
            Assert.Contains("drawn: > Buy < Coce 2000$ >", Do(AtDowntownDealer, "show"));
            Assert.DoesNotContain("Buy And Deliver Drugs", Do("goto 0 0 5", "show"));
        }

        [Fact]
        public void BuyingTakesThePriceOfTheChosenGoodUnlessCashIsShort()
        {
            // Right moves the list from Coce to the next good, Meth; 2500 - 2300 gives its price
            // of 200, so with 100 in cash the second purchase is refused and the cash stays at
            // 100.
            Do("money 2500", AtDowntownDealer, "press FrontendRight", "press FrontendAccept");
            Assert.Equal(2300, Game.Player.Money);
            Do("money 100", "press FrontendAccept");
            Assert.Equal(100, Game.Player.Money);
            string inventory = Do("key I", "show");
            Assert.Contains("Meth 1", inventory);
            Assert.Contains("Coce 0", inventory);
        }

        [Fact]
        public void InventoryOpensWithKeyIAndClosesOnCancel()
        {
            string inventory = Do("key I", "show");
            Assert.Contains("drawn: Inventory", inventory);
            foreach (string good in new[] { "Alcohol 0", "Weed 0", "Coce 0", "Meth 0", "Opium 0" })
            {
                Assert.Contains(good, inventory);
            }
            Assert.DoesNotContain("drawn: Inventory", Do("press FrontendCancel", "show"));
        }

        [Fact]
        public void CalledDealerAnswersAfterTheDialTimeoutWithTheDeliveryMenu()
        {
            // The phone opens in the first frame and dials in the second; 1900 ms later the call
            // still rings, and 100 ms after that it has been answered, so the answer comes between
            // the two waits.
            string calling = Do("press Phone", "press PhoneSelect", "wait 1900", "show");
            Assert.Contains("drawn: Calling Drug Dealer", calling);
            Assert.DoesNotContain("Offer Smuggle", calling);

            string answered = Do("wait 100", "show");
            Assert.Contains("drawn: > Offer Smuggle < Downtown >", answered);
            Assert.DoesNotContain("Calling", answered);
        }

        [Fact]
        public void SmuggleIsRefusedWithNothingHeldOrNearTheDealerElseTheRunStarts()
        {
            CallDealer();
            Assert.Contains("You Dont Have Anything To Smuggle", Do("press FrontendAccept"));

            // Buying Coce for 2000 spends all the cash; the player then leaves the dealer and
            // picks the first destination, which the script refuses without raising the wanted
            // level.
            Do("money 2000", AtDowntownDealer, "press FrontendAccept", "goto 0 0 0");
            Assert.Contains("You Are Too Close To This Dealer", Do("press FrontendAccept"));
            Assert.Equal(0, Game.Player.WantedLevel);

            // Two steps right pick the third destination; the run sets wanted level 3 and adds a
            // route blip with no name, which prints as nothing, hence the two spaces after "blip".
            string taken = Do("press FrontendRight", "press FrontendRight", "press FrontendAccept", "show");
            Assert.Contains("ll Take It", taken);
            Assert.Equal(3, Game.Player.WantedLevel);
            Assert.Contains("blip  (Standard) at -13.5014 6564.4 31.9364, flashing, route", taken);
        }

        [Fact]
        public void DeliveringPaysTheGoodsThenTheBonusASecondLaterAndEmptiesTheInventory()
        {
            // Coce at 2000 and Meth at 200 spend all 2200 of the cash before the run to the third
            // destination starts.
            Do("money 2200", AtDowntownDealer, "press FrontendAccept", "press FrontendRight", "press FrontendAccept", "goto 0 0 0");
            Assert.Equal(0, Game.Player.Money);
            CallDealer();
            Do("press FrontendRight", "press FrontendRight", "press FrontendAccept");
            int before = Game.GameTime;

            Do("goto -13.5014 6564.4 31.9364");
            Assert.Equal(2000 + 200 + 10000, Game.Player.Money);
            Assert.Equal(before + Host.FrameTime + 1000, Game.GameTime);
            Assert.Equal(0, Game.Player.WantedLevel);
            // Three blips left means the route blip is gone and only the dealers' blips remain.
            Assert.Equal(3, World.GetActiveBlips().Length);
            Assert.Contains("You Dont Have Anything To Smuggle", Do("press FrontendAccept"));
        }
    }
}
