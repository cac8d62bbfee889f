/*
 * The sushi day's clock (Game.CurrentSushiGameService.SushiTime). Once initialized, it starts the
 * day on the next frame, and DayRealtimeSeconds then grows by the scaled frame time every frame. A
 * day runs the Regular phase, then Closing, each for its configured length: when a phase has run
 * its length the next one begins and CurrentPhaseChanged(previous, current) is raised. The end of
 * Closing ends the day through the day flow, and a new day starts at zero in the Regular phase.
 * With the time limit off, phases never end and orders never run out. The clock is saved, since
 * saved orders keep their times on it.
 */
using System;
using System.Collections;
using Initialization;
using UnityEngine;

namespace Sushi
{
    public class SushiTimeService : IInitializable, ISaveable
    {
        [Serializable]
        private class SaveData : ISavePack
        {
            public float dayRealtimeSeconds;
            public SushiDayPhase currentPhase;
            public float phaseStartTime;

            public void AfterLoad()
            {
                Game.CurrentSushiGameService.SushiTime.Load(this);
            }
        }

        public event Action<SushiDayPhase, SushiDayPhase> CurrentPhaseChanged;

        public bool Initialized { get; private set; }

        public float DayRealtimeSeconds { get; private set; }

        public SushiDayPhase CurrentPhase { get; private set; }

        public bool TimeLimitEnabled { get; set; } = true;

        private float phaseStartTime;
        private Coroutine clockRoutine;

        private static SushiDayFlow DayFlow => Game.CurrentSushiGameService.DayFlow;

        public bool SaveInDefaultSave => false;
        public int SavePriority => 0;

        public void Initialize(Action initialized)
        {
            Game.SaveLoadManager.RegisterToSaveAsUnique(this);
            clockRoutine = Game.Coroutines.StartCoroutine(ClockRoutine());
            Initialized = true;
            initialized?.Invoke();
        }

        public void Deinitialize()
        {
            Game.SaveLoadManager.UnregisterFromSave(this);
            Game.Coroutines.StopAndClearCoroutine(ref clockRoutine);
            Initialized = false;
        }

        public ISavePack SaveYourself()
        {
            return new SaveData { dayRealtimeSeconds = DayRealtimeSeconds, currentPhase = CurrentPhase, phaseStartTime = phaseStartTime };
        }

        private void Load(SaveData data)
        {
            DayRealtimeSeconds = data.dayRealtimeSeconds;
            CurrentPhase = data.currentPhase;
            phaseStartTime = data.phaseStartTime;
        }

        public bool CurrentDayPhaseReachedTimeLimit()
        {
            return TimeLimitEnabled && DayRealtimeSeconds - phaseStartTime >=
                Game.Configurations.Sushi.Customers.GetDayPhaseLength(CurrentPhase);
        }

        /// <summary>
        /// The first day starts a frame after initialization, once every sushi service is ready.
        /// </summary>
        private IEnumerator ClockRoutine()
        {
            yield return null;
            DayFlow.StartDay();
            while (true)
            {
                DayRealtimeSeconds += Time.deltaTime;
                if (CurrentDayPhaseReachedTimeLimit())
                {
                    EndPhase();
                }
                yield return null;
            }
        }

        private void EndPhase()
        {
            var previous = CurrentPhase;
            if (previous == SushiDayPhase.Closing)
            {
                DayFlow.EndDay();
                DayRealtimeSeconds = 0f;
                CurrentPhase = SushiDayPhase.Regular;
                DayFlow.StartDay();
            }
            else
            {
                CurrentPhase = SushiDayPhase.Closing;
            }

            phaseStartTime = DayRealtimeSeconds;
            CurrentPhaseChanged?.Invoke(previous, CurrentPhase);
        }
    }
}
