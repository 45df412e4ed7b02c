using System.Collections.Generic;
using UnityEngine;
namespace AlleTro.Timer
{
    /// <summary>
    /// One countdown. A one-shot timer fires once and then stays out of date; a periodic one
    /// stays until its owner's timers are removed.
    /// </summary>
    class Timer
    {
        TimeOutEventHandler timeOutCallback;
        bool isPeriodic;
        bool outOfDate;
        float timeOut;
        float timePassedSinceTimerStart;

        internal Timer(float timeOut, TimeOutEventHandler timeOutCallback, bool isPeriodic)
        {
            this.timeOut = timeOut;
            this.timeOutCallback = timeOutCallback;
            this.isPeriodic = isPeriodic;
        }

        internal void UpdateTimer(float deltaTime)
        {
            if (TimerOutOfDate)
                return;

            timePassedSinceTimerStart += deltaTime;
            if (timePassedSinceTimerStart >= timeOut)
                onTimeOut();
        }

        internal bool TimerOutOfDate
        {
            get
            {
                return outOfDate;
            }
        }

        internal void Cancel()
        {
            outOfDate = true;
        }

        void onTimeOut()
        {
            timeOutCallback();
            if (isPeriodic)
            {
                // Keeps the overshoot: with timeOut 2 and 2.1 elapsed, the next period starts at
                // 0.1. It fires at most once per update, so a frame with deltaTime 5 on a period
                // of 2 leaves 3 elapsed and the next update fires it again.
                timePassedSinceTimerStart -= timeOut;
            }
            else
                outOfDate = true;
        }
    }

    public class TimerManager : MonoBehaviour
    {
        /// <summary>
        /// Timers are keyed by owner so RemoveAllTimersFrom can drop every timer a component added.
        /// </summary>
        List<KeyValuePair<Component, Timer>> timers = new List<KeyValuePair<Component, Timer>>();
        static TimerManager instance;

        public static TimerManager Instance
        {
            get { return instance;  }
        }

        public void AddTimer(float timeOut, TimeOutEventHandler timeOutCallback, Component timerOwner, bool periodic = false)
        {
            timers.Add(new KeyValuePair<Component, Timer>(timerOwner, new Timer(timeOut, timeOutCallback, periodic)));
        }

        public void RemoveAllTimersFrom(Component owner)
        {
            // Cancelled here and dropped in LateUpdate, so a callback that removes timers shifts
            // no later timer out of this frame's update.
            timers.ForEach(pair => { if (pair.Key == owner) pair.Value.Cancel(); });
        }

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            // Timers freeze while the player is not running, but out-of-date ones are still
            // removed each LateUpdate.
            if(GameController.Instance.PlayerIsRunning())
                updateAllTimers();
        }

        void LateUpdate() // faz a remoção de timers que estão desatualizados presumindo que todos os timers pediódicos foram processados
        {
            timers.RemoveAll(pair => pair.Value.TimerOutOfDate);
        }

        void updateAllTimers()
        {
            // Indexing by Count means timers added by a callback during this loop are updated in
            // the same frame.
            for (int i = 0; i < timers.Count; i++)
                timers[i].Value.UpdateTimer(Time.deltaTime);
        }
    }
}
