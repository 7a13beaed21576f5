/*
 * Event data reporting the number of a completed step and the actor who played it.
 */
using System;
using CatchThePhantom.Core.Actors;

namespace CatchThePhantom.Core.Game
{
    public class OnStepCompletedEventArgs : EventArgs
    {
        public OnStepCompletedEventArgs(int stepNumber, Actor playingActor)
        {
            StepNumber = stepNumber;
            PlayingActor = playingActor;
        }

        public int StepNumber { get; private set; }

        /// <summary>
        /// Derived event classes may swap the actor, but the step number stays fixed.
        /// </summary>
        public Actor PlayingActor { get; protected set; }
    }
}
