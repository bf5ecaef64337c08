/*
 * Keeps the player's soundstone and star totals and mirrors every change into an InventoryUserData
 * record, which it saves at once. AwakeBehavior loads that record and copies its values straight
 * into the backing fields, so loading neither saves again nor raises the change event.
 * IncrementSoundstones and DecrementSoundstones change the total through the property setter,
 * which clamps it, saves it and notifies listeners. They then log an analytics event holding the
 * new total and the requested amount.
 */
using System.Collections.Generic;
using UnityEngine;

using AdvancedInspector;
using AnalyticsSystem;
using ConfigSystem;
using InputSystem;
using UserInterface;
using UserDataSystem;

namespace BellaLix
{
    public class InventoryManager : Singleton<InventoryManager>
    {
        public delegate void SoundstonesChanged();

        [Inspect()]
        public int soundstonesOwned {
            get
            {
                return _soundstonesOwned;
            }

            protected set
            {
                // Clamps at zero. With 2 owned, DecrementSoundstones(5) stores 0, not -3, while
                // the analytics event still reports a decrementCount of 5.
                _soundstonesOwned = Mathf.Max(value, 0);
                _userData.soundstonesOwned = soundstonesOwned;
                _userData.Save();
                // Listeners are notified only after the new value has been saved.
                TriggerSoundstonesChangedEvent();
            }
        }
        protected int _soundstonesOwned;

        [Inspect()]
        public int starsEarned
        {
            get
            {
                return _starsEarned;
            }

            set
            {
                // Unlike soundstones, a change to the star total raises no event, and any caller
                // may set it.
                _starsEarned = Mathf.Max(value, 0);
                _userData.starsEarned = starsEarned;
                _userData.Save();
            }
        }
        protected int _starsEarned;

        public List<Parameter> analyticsSharedParameters
        {
            get
            {
                // A new list is built on every read, so callers can add their own parameters
                // without affecting later reads.
                List<Parameter> parameters = new List<Parameter>();

                parameters.Add(new Parameter("soundstonesOwned", soundstonesOwned));

                return parameters;
            }
        }

        protected InventoryUserData _userData;

        public event SoundstonesChanged OnSoundstonesChanged;

        [Inspect()]
        public void DecrementSoundstones(int count=1)
        {
            soundstonesOwned -= count;

            var parameters = analyticsSharedParameters;

            parameters.Add(new Parameter("decrementCount", count));

            AnalyticsManager.instance.LogEvent("soundstones_decrement", parameters);
        }

        [Inspect()]
        public void IncrementSoundstones(int count=1)
        {
            soundstonesOwned += count;

            var parameters = analyticsSharedParameters;

            parameters.Add(new Parameter("incrementCount", count));

            AnalyticsManager.instance.LogEvent("soundstones_increment", parameters);
        }

        protected void TriggerSoundstonesChangedEvent()
        {
            SoundstonesChanged handler = OnSoundstonesChanged;

            if (handler != null)
            {
                handler();
            }
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            _userData = InventoryUserData.Get();

            ApplyConfig();

            // Assigns the fields directly rather than through the setters, so startup does not
            // save the record again or fire OnSoundstonesChanged.
            _soundstonesOwned = _userData.soundstonesOwned;
            _starsEarned = _userData.starsEarned;
        }
    }
}
