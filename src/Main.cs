/*
 * Places three fixed dealer characters with map markers, opens a buy menu when the player stands
 * next to any of them, and offers delivery jobs through a phone contact. Inventory counts are kept
 * only as the right-hand label text of the five inventory items. Buying parses that text and
 * increments it, and finishing a delivery parses it for the payout and then resets it to "0". The
 * per-frame Tick handler processes menus and the phone, pins the dealers in place, checks whether
 * the player has reached the delivery point, and refreshes three proximity flags. The smuggle menu
 * reads those flags to refuse a job near the chosen dealer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using iFruitAddon2;
using NativeUI;

namespace Grand_Theft_Smugglers
{
    public class Main : Script
    {
        /// <summary>
        /// Dealer map markers; each tick their positions feed the 3000-unit proximity checks.
        /// </summary>
        private Blip downtownblip;
        private Blip strawblip;
        private Blip paletblip;
        /// <summary>
        /// Current delivery destination marker; it is only meaningful while ISmission is true.
        /// </summary>
        private Blip mission;
        /// <summary>
        /// Set when a delivery is accepted and cleared when the player comes within 6 units of the
        /// mission blip.
        /// </summary>
        private bool ISmission = false;
        private CustomiFruit phone;
        private iFruitContact contact;
        private UIMenu inv;
        /// <summary>
        /// Each flag is true while the player is within 3000 units of the matching dealer blip; it
        /// is recomputed every tick and read when a smuggle job is chosen.
        /// </summary>
        private bool dwclose;
        private bool stclose;
        private bool paletclose;

        public Main()
        {
            MenuPool pool = new MenuPool();
            phone = new CustomiFruit();
            contact = new iFruitContact("Drug Dealer");

            UIMenu drugmenu = new UIMenu("Drug Dealer", "Buy And Deliver Drugs");
            UIMenu dealermenu = new UIMenu("Dealer", "Drug Dealer");
            inv = new UIMenu("Inventory", "This Is What You Have");

            // The order here must match the buyitem.Index checks 0 to 4 in the purchase handler,
            // and the prices shown must match those charged there and paid out on delivery.
            List<dynamic> goods = new List<dynamic>() { "Alcohol-Vodka-Weskey-Beer 300$", "Weed 1000$", "Coce 2000$", "Meth 200$", "Opium 2000$" };
            List<dynamic> destinations = new List<dynamic>() { "Downtown", "Strawberry", "Paleto Bay" };
            UIMenuItem alc = new UIMenuItem("Alcohol");
            UIMenuItem wee = new UIMenuItem("Weed");
            UIMenuItem coc = new UIMenuItem("Coce");
            UIMenuItem met = new UIMenuItem("Meth");
            UIMenuItem opi = new UIMenuItem("Opium");

            // The pinning in the Tick handler reuses these x and y values, but the downtown height
            // there is 29.34456, so the first tick moves this dealer down to that height.
            Ped downtownped = World.CreatePed(PedHash.Dealer01SMY, new Vector3(-23.56845f, -1495.025f, 30.36211f));
            downtownped.IsPersistent = false;
            downtownped.IsInvincible = true;

            Ped strawped = World.CreatePed(PedHash.Dealer01SMY, new Vector3(1712.466f, 3844.689f, 34.0882f));
            strawped.IsPersistent = false;
            strawped.IsInvincible = true;

            Ped paletped = World.CreatePed(PedHash.Dealer01SMY, new Vector3(-22.34695f, 6552.106f, 30.931f));
            paletped.IsPersistent = false;
            paletped.IsInvincible = true;

            Function.Call(Hash.SET_ENTITY_AS_MISSION_ENTITY, downtownped.Handle, true, true);
            Function.Call(Hash.SET_ENTITY_AS_MISSION_ENTITY, strawped.Handle, true, true);
            Function.Call(Hash.SET_ENTITY_AS_MISSION_ENTITY, paletped.Handle, true, true);

            // Interval is set to 1 below, so this handler runs about once per frame and every
            // check inside it is repeated continuously.
            Tick += delegate (object sender, EventArgs e)
            {
                pool.ProcessMenus();
                phone.Update();

                // The buy menu is forced open within 2 units of any dealer and forced closed
                // elsewhere, so closing it while in range reopens it on the next tick.
                if (downtownped.IsInRangeOf(Game.Player.Character.Position, 2f) || strawped.IsInRangeOf(Game.Player.Character.Position, 2f) || paletped.IsInRangeOf(Game.Player.Character.Position, 2f))
                {
                    if (!drugmenu.Visible)
                    {
                        drugmenu.Visible = true;
                    }
                }
                else
                {
                    drugmenu.Visible = false;
                }

                // The != comparison on Vector3 is exact, so any drift at all resets the dealer to
                // its fixed point and heading; together with StandStill this keeps the dealer from
                // wandering.
                downtownped.Task.StandStill(1);
                if (downtownped.Position != new Vector3(-23.56845f, -1495.025f, 29.34456f))
                {
                    downtownped.Position = new Vector3(-23.56845f, -1495.025f, 29.34456f);
                    downtownped.Heading = 93.72476f;
                }

                strawped.Task.StandStill(1);
                if (strawped.Position != new Vector3(1712.466f, 3844.689f, 34.0882f))
                {
                    strawped.Position = new Vector3(1712.466f, 3844.689f, 34.0882f);
                    strawped.Heading = 98.57748f;
                }

                paletped.Task.StandStill(1);
                if (paletped.Position != new Vector3(-22.34695f, 6552.106f, 30.931f))
                {
                    paletped.Position = new Vector3(-22.34695f, 6552.106f, 30.931f);
                    paletped.Heading = 41.8627f;
                }

                if (ISmission)
                {
                    // Arrival credits each count parsed from its label times its purchase price;
                    // for example, 2 Weed and 1 Meth give 2*1000 + 1*200 = 2200, followed by a
                    // flat 10000.
                    if (Game.Player.Character.IsInRangeOf(mission.Position, 6f))
                    {
                        // The flag is cleared before the Wait below, so the arrival branch cannot
                        // run again while the payout is in progress.
                        ISmission = false;
                        Game.Player.WantedLevel = 0;
                        mission.Alpha = 0;
                        mission.Remove();
                        Game.Player.Money += Convert.ToInt32(alc.RightLabel) * 300;
                        Game.Player.Money += Convert.ToInt32(wee.RightLabel) * 1000;
                        Game.Player.Money += Convert.ToInt32(coc.RightLabel) * 2000;
                        Game.Player.Money += Convert.ToInt32(met.RightLabel) * 200;
                        Game.Player.Money += Convert.ToInt32(opi.RightLabel) * 2000;
                        // Pauses this script for one second before the bonus is added; the labels
                        // are reset only after the pause.
                        Wait(1000);
                        Game.Player.Money += 10000;
                        alc.SetRightLabel("0");
                        wee.SetRightLabel("0");
                        coc.SetRightLabel("0");
                        met.SetRightLabel("0");
                        opi.SetRightLabel("0");
                    }
                }

                // These flags are only read when a smuggle destination is chosen.
                if (Game.Player.Character.IsInRangeOf(downtownblip.Position, 3000f))
                {
                    dwclose = true;
                }
                else
                {
                    dwclose = false;
                }

                if (Game.Player.Character.IsInRangeOf(strawblip.Position, 3000f))
                {
                    stclose = true;
                }
                else
                {
                    stclose = false;
                }

                if (Game.Player.Character.IsInRangeOf(paletblip.Position, 3000f))
                {
                    paletclose = true;
                }
                else
                {
                    paletclose = false;
                }
            };

            KeyDown += onKeyDown;
            Interval = 1;

            // The buy list starts on index 2, which is Coce.
            UIMenuListItem buyitem = new UIMenuListItem("Buy", goods, 2);
            UIMenuListItem smuggleitem = new UIMenuListItem("Offer Smuggle", destinations, 0);

            pool.Add(drugmenu);
            pool.Add(dealermenu);
            pool.Add(inv);
            drugmenu.AddItem(buyitem);
            dealermenu.AddItem(smuggleitem);
            inv.AddItem(alc);
            inv.AddItem(wee);
            inv.AddItem(coc);
            inv.AddItem(met);
            inv.AddItem(opi);

            // The labels must start as numeric text, because every purchase and payout converts
            // them to numbers.
            alc.SetRightLabel("0");
            wee.SetRightLabel("0");
            coc.SetRightLabel("0");
            met.SetRightLabel("0");
            opi.SetRightLabel("0");

            // Each marker sits at its dealer's x and y, slightly above the spawn height.
            downtownblip = World.CreateBlip(new Vector3(-23.56845f, -1495.025f, 30.36211f));
            downtownblip.Sprite = BlipSprite.Drugs;
            downtownblip.Name = "Downtown Dealer";
            downtownblip.IsShortRange = true;

            strawblip = World.CreateBlip(new Vector3(1712.466f, 3844.689f, 35.093f));
            strawblip.Sprite = BlipSprite.Drugs;
            strawblip.Name = "Strawberry Dealer";
            strawblip.IsShortRange = true;

            paletblip = World.CreateBlip(new Vector3(-22.34695f, 6552.106f, 31.95938f));
            paletblip.Sprite = BlipSprite.Drugs;
            paletblip.Name = "Paleto Bay Dealer";
            paletblip.IsShortRange = true;

            contact.DialTimeout = 2000;
            contact.Icon = ContactIcon.DetonateBomb;
            // Answering the call closes the phone and opens the dealer menu; the code offers no
            // other way to reach the smuggle option.
            contact.Answered += delegate (iFruitContact contact)
            {
                phone.Close(0);
                dealermenu.Visible = true;
            };
            contact.Active = true;
            phone.Contacts.Add(contact);

            drugmenu.OnItemSelect += delegate (UIMenu sender, UIMenuItem item, int index)
            {
                // Only the block whose index equals buyitem.Index can fire, and only if money
                // covers that item's price, so at most one unit is bought per selection; for
                // example, with 1500 money, Coce does nothing and Weed leaves 500.
                if (item == buyitem)
                {
                    if (Game.Player.Money >= 300)
                    {
                        if (buyitem.Index == 0)
                        {
                            // The count text is parsed as Int64, incremented by one, and written
                            // back as the new label.
                            alc.SetRightLabel(Convert.ToString(Convert.ToInt64(alc.RightLabel) + 1));
                            Game.Player.Money -= 300;
                        }
                    }

                    if (Game.Player.Money >= 1000)
                    {
                        if (buyitem.Index == 1)
                        {
                            wee.SetRightLabel(Convert.ToString(Convert.ToInt64(wee.RightLabel) + 1));
                            Game.Player.Money -= 1000;
                        }
                    }

                    if (Game.Player.Money >= 2000)
                    {
                        if (buyitem.Index == 2)
                        {
                            coc.SetRightLabel(Convert.ToString(Convert.ToInt64(coc.RightLabel) + 1));
                            Game.Player.Money -= 2000;
                        }
                    }

                    if (Game.Player.Money >= 200)
                    {
                        if (buyitem.Index == 3)
                        {
                            met.SetRightLabel(Convert.ToString(Convert.ToInt64(met.RightLabel) + 1));
                            Game.Player.Money -= 200;
                        }
                    }

                    if (Game.Player.Money >= 2000)
                    {
                        if (buyitem.Index == 4)
                        {
                            opi.SetRightLabel(Convert.ToString(Convert.ToInt64(opi.RightLabel) + 1));
                            Game.Player.Money -= 2000;
                        }
                    }
                }
            };

            dealermenu.OnItemSelect += async delegate (UIMenu sender, UIMenuItem item, int index)
            {
                if (item == smuggleitem)
                {
                    // The comparison is on label text, so any item whose label is not exactly "0"
                    // permits a job.
                    if (alc.RightLabel != "0" || wee.RightLabel != "0" || coc.RightLabel != "0" || met.RightLabel != "0" || opi.RightLabel != "0")
                    {
                        // Destination indices are 0 Downtown, 1 Strawberry and 2 Paleto Bay, and
                        // each drop point lies a few units from the dealer with the same name. A
                        // job is refused while the player is within 3000 units of that dealer.
                        // Accepting sets the wanted level to 3 and creates a flashing blip with a
                        // route to it.
                        if (smuggleitem.Index == 0)
                        {
                            if (!dwclose)
                            {
                                // A delivery accepted while another runs replaces it, so the
                                // earlier blip is taken off the map first.
                                if (ISmission)
                                {
                                    mission.Remove();
                                }
                                ISmission = true;
                                UI.Notify("~g~ll Take It");
                                Game.Player.WantedLevel = 3;
                                // Drop point beside the downtown dealer; reaching within 6 units
                                // of it completes the job in the Tick handler.
                                mission = World.CreateBlip(new Vector3(-32.2459f, -1501.846f, 30.6589f));
                                mission.ShowRoute = true;
                                mission.IsFlashing = true;
                            }
                            else
                            {
                                UI.Notify("~r~You Are Too Close To This Dealer");
                            }
                        }
                        // Same steps as the downtown case, using the Strawberry flag and drop
                        // point.
                        if (smuggleitem.Index == 1)
                        {
                            if (!stclose)
                            {
                                if (ISmission)
                                {
                                    mission.Remove();
                                }
                                ISmission = true;
                                UI.Notify("~g~ll Take It");
                                Game.Player.WantedLevel = 3;
                                mission = World.CreateBlip(new Vector3(1688.0533f, 3831.9805f, 34.9849f));
                                mission.ShowRoute = true;
                                mission.IsFlashing = true;
                            }
                            else
                            {
                                UI.Notify("~r~You Are Too Close To This Dealer");
                            }
                        }
                        // Same steps again, using the Paleto Bay flag and drop point.
                        if (smuggleitem.Index == 2)
                        {
                            if (!paletclose)
                            {
                                if (ISmission)
                                {
                                    mission.Remove();
                                }
                                ISmission = true;
                                UI.Notify("~g~ll Take It");
                                Game.Player.WantedLevel = 3;
                                mission = World.CreateBlip(new Vector3(-13.5014f, 6564.4f, 31.9364f));
                                mission.ShowRoute = true;
                                mission.IsFlashing = true;
                            }
                            else
                            {
                                UI.Notify("~r~You Are Too Close To This Dealer");
                            }
                        }
                    }
                    else
                    {
                        // Shown when every inventory label reads "0".
                        UI.Notify("~r~You Dont Have Anything To Smuggle");
                    }
                }
            };
        }

        private void onKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.I)
            {
                inv.Visible = true;
            }
        }
    }
}
