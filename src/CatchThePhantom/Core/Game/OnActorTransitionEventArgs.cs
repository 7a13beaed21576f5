/*
 * Event data carrying the actor involved in a transition; the actor can be replaced after
 * construction.
 */
using System;
using CatchThePhantom.Core.Actors;

namespace CatchThePhantom.Core.Game
{
    public class OnActorTransitionEventArgs : EventArgs
    {
        public OnActorTransitionEventArgs(Actor actor)
        {
            Actor = actor;
        }

        public Actor Actor { get; set; }
    }
}
