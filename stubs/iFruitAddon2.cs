// Stand-in for the iFruitAddon2 phone library, written from the script's calls: the Phone control
// opens a contact list, PhoneSelect dials the highlighted active contact, which answers once its
// DialTimeout of game time has passed. While open, the phone draws through UIText.
using System.Collections.Generic;
using System.Drawing;
using GTA;

namespace iFruitAddon2
{
    public enum ContactIcon { DetonateBomb }

    public delegate void ContactAnsweredEvent(iFruitContact contact);

    public class iFruitContact
    {
        public iFruitContact(string name)
        {
            Name = name;
        }

        public event ContactAnsweredEvent Answered;

        public string Name { get; }
        public int DialTimeout { get; set; }
        public ContactIcon Icon { get; set; }
        public bool Active { get; set; }

        internal void Answer()
        {
            Answered?.Invoke(this);
        }
    }

    public class CustomiFruit
    {
        private bool open;
        private int highlighted;
        private iFruitContact calling;
        private int answerTime;
        private int? closeTime;

        public List<iFruitContact> Contacts { get; } = new List<iFruitContact>();

        public void Update()
        {
            if (calling != null && Game.GameTime >= answerTime)
            {
                iFruitContact answered = calling;
                calling = null;
                answered.Answer();
            }
            if (closeTime <= Game.GameTime)
            {
                open = false;
                closeTime = null;
            }
            if (!open)
            {
                open = Game.IsControlJustPressed(2, Control.Phone);
                highlighted = 0;
            }
            else if (Game.IsControlJustPressed(2, Control.PhoneCancel))
            {
                open = false;
                calling = null;
            }
            else
            {
                if (Game.IsControlJustPressed(2, Control.PhoneUp))
                {
                    highlighted = (highlighted + Contacts.Count - 1) % Contacts.Count;
                }
                if (Game.IsControlJustPressed(2, Control.PhoneDown))
                {
                    highlighted = (highlighted + 1) % Contacts.Count;
                }
                if (Game.IsControlJustPressed(2, Control.PhoneSelect) && Contacts[highlighted].Active)
                {
                    calling = Contacts[highlighted];
                    answerTime = Game.GameTime + calling.DialTimeout;
                }
            }
            if (open)
            {
                // The phone here is only text lines; the real iFruitAddon2 shows its contacts on
                // the game's own phone screen.
                new UIText(calling == null ? "Contacts" : "Calling " + calling.Name, new Point(0, 0), 0.5f).Draw();
                for (int i = 0; i < Contacts.Count; i++)
                {
                    new UIText((i == highlighted ? "> " : "  ") + Contacts[i].Name, new Point(0, 30 + 30 * i), 0.4f).Draw();
                }
            }
        }

        public void Close(int delay)
        {
            closeTime = Game.GameTime + delay;
        }
    }
}
