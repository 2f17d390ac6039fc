// The StateManager example: a walker with two states of its own, run frame by frame through the Unity
// stand-in, printing what happens.
using System;
using UnityEngine;

public static class StateExample
{
    /// <summary>
    /// Each Step counts its Update calls and asks for next on every framesToNext-th one: with 3, it
    /// returns next on the 3rd, 6th and later multiples and null otherwise; the count is never
    /// reset.
    /// </summary>
    class Step : State
    {
        public string name;
        public State next;
        public int framesToNext;
        public int framesToStop;
        int frames;
        int stopping;

        public override State Update()
        {
            return ++frames % framesToNext == 0 ? next : null;
        }

        /// <summary>
        /// After Exit, Exited answers false framesToStop times and then true: with 2, stopping goes
        /// 2, 1, 0 and the answers are false, false, true; with 0, as for Idle, the first answer is
        /// already true.
        /// </summary>
        public override void Exit()
        {
            base.Exit();
            stopping = framesToStop;
        }

        public override bool Exited()
        {
            Console.WriteLine("  " + name + ".Exited: " + (stopping == 0));
            return stopping-- <= 0;
        }

        public override void OnTriggerEnter(Collider other)
        {
            Console.WriteLine("  " + name + ".OnTriggerEnter: " + other.name);
        }
    }

    class Walker : StateManager
    {
        // Idle asks for Walk on its third frame; Walk asks for Idle on its fourth and takes two frames to stop.
        public readonly Step idle = new Step { name = "Idle", framesToNext = 3 };
        public readonly Step walk = new Step { name = "Walk", framesToNext = 4, framesToStop = 2 };

        /// <summary>
        /// The two steps are linked and the first state is set before base.OnEnable runs, so they
        /// are in place when it does.
        /// </summary>
        protected override void OnEnable()
        {
            idle.next = walk;
            walk.next = idle;
            initialState = idle;
            base.OnEnable();
        }
    }

    /// <summary>
    /// Counts frames over all calls to Frames, so the printed numbers keep rising.
    /// </summary>
    static int frame;

    public static void Run()
    {
        var walker = new GameObject("Walker").AddComponent<Walker>();
        walker.walk.events.onEnterState.AddListener(() => Console.WriteLine("  onEnterState: Walk"));
        walker.walk.events.onExitState.AddListener(() => Console.WriteLine("  onExitState: Walk"));
        Console.WriteLine("OnEnable makes Idle active without Enter; Idle asks for Walk and has exited at once:");
        Frames(walker, 3);
        Console.WriteLine("SendMessage(\"OnTriggerEnter\") reaches the active state:");
        walker.gameObject.SendMessage("OnTriggerEnter", new Collider { name = "a wall" });
        Console.WriteLine("Walk asks for Idle, and the switch waits until Walk has exited:");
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
            // LastState can be null, so it is read with as and ?. and then prints nothing.
            Console.WriteLine("frame " + ++frame + ": active " + ((Step)walker.ActiveState()).name + ", last " + (walker.LastState() as Step)?.name);
        }
    }
}
