// The StateManager example: a walker with two states of its own, run frame by frame through the Unity
// stand-in, printing what happens.
using System;
using UnityEngine;

public static class StateExample
{
    class Idle : State
    {
        public State next;
        int frames;

        public override State Update()
        {
            // Asks for the next state on its third frame; it has nothing to wait for on exit.
            return ++frames % 3 == 0 ? next : null;
        }
    }

    class Walk : State
    {
        public State next;
        int frames;
        int stopping;

        public override void Exit()
        {
            base.Exit();
            stopping = 2;
        }

        public override bool Exited()
        {
            // Takes two more frames to stop walking.
            Console.WriteLine("  Walk.Exited: " + (stopping == 0));
            return stopping-- <= 0;
        }

        public override State Update()
        {
            return ++frames % 4 == 0 ? next : null;
        }

        public override void OnTriggerEnter(Collider other)
        {
            Console.WriteLine("  Walk.OnTriggerEnter: " + other.name);
        }
    }

    class Walker : StateManager
    {
        public readonly Idle idle = new Idle();
        public readonly Walk walk = new Walk();

        protected override void OnEnable()
        {
            idle.next = walk;
            walk.next = idle;
            initialState = idle;
            base.OnEnable();
        }
    }

    static int frame;

    public static void Run()
    {
        var walker = new GameObject("Walker").AddComponent<Walker>();
        walker.walk.events.onEnterState.AddListener(() => Console.WriteLine("  onEnterState: Walk"));
        walker.walk.events.onExitState.AddListener(() => Console.WriteLine("  onExitState: Walk"));
        Console.WriteLine("OnEnable makes the initial state active without Enter; Idle asks for Walk on its third frame:");
        Frames(walker, 3);
        Console.WriteLine("SendMessage(\"OnTriggerEnter\") reaches the active state:");
        walker.gameObject.SendMessage("OnTriggerEnter", new Collider { name = "a wall" });
        Console.WriteLine("Walk asks for Idle on its fourth frame, and the switch waits until Walk has exited:");
        Frames(walker, 6);
        Console.WriteLine("SetState(walk, false) switches at once:");
        walker.SetState(walker.walk, false);
        Frames(walker, 1);
        Console.WriteLine("SetState(idle, true) waits until Walk has exited:");
        walker.SetState(walker.idle, true);
        Frames(walker, 3);
        Console.WriteLine("SetState(null, false) logs an error:");
        walker.SetState(null, false);
    }

    static void Frames(Walker walker, int count)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame(1f / 60f);
            Console.WriteLine("frame " + ++frame + ": active " + walker.ActiveState().GetType().Name + ", last " + walker.LastState()?.GetType().Name);
        }
    }
}
