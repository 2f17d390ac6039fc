/*
 * Exercises StateManager through a subclass that installs a chosen start state in OnEnable,
 * together with two Probe states that record which callbacks reach them. Each test builds a new
 * machine with a as its start, redirects Console.Error into a buffer and runs one frame so that a
 * is active before the test acts. Dispose destroys the machine and restores the error stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StateManagerTests : IDisposable
{
    class Probe : State
    {
        /// <summary>
        /// Records callback names in order of arrival, so tests can check both routing and frame
        /// order.
        /// </summary>
        public readonly List<string> calls = new List<string>();
        public State next;
        public int exitFrames;

        public override State Update()
        {
            calls.Add("Update");
            return next;
        }

        /// <summary>
        /// Reports not exited while exitFrames counts down. With 1, the first check sees 1 &lt;= 0
        /// as false, and the second sees 0 and defers to base.Exited.
        /// </summary>
        public override bool Exited() => exitFrames-- <= 0 && base.Exited();
        public override void FixedUpdate() => calls.Add("FixedUpdate");
        public override void LateUpdate() => calls.Add("LateUpdate");
        public override void OnTriggerEnter(Collider other) => calls.Add("OnTriggerEnter");
        public override void OnCollisionExit2D(Collision2D collision) => calls.Add("OnCollisionExit2D");
    }

    class Machine : StateManager
    {
        public State start;

        protected override void OnEnable()
        {
            // Set before base.OnEnable so the machine starts in start. A Machine with no start has
            // no active state, which the error test relies on.
            initialState = start;
            base.OnEnable();
        }
    }

    readonly Probe a = new Probe();
    readonly Probe b = new Probe();
    readonly Machine machine = new GameObject("Machine").AddComponent<Machine>();
    readonly TextWriter stderr = Console.Error;
    readonly StringWriter errors = new StringWriter();

    public StateManagerTests()
    {
        machine.start = a;
        Console.SetError(errors);
        PlayerLoop.RunFrame(0f);
    }

    public void Dispose()
    {
        Object.Destroy(machine.gameObject);
        // Destroy takes effect at the end of a frame, so a frame runs before stderr is restored.
        PlayerLoop.RunFrame(0f);
        Console.SetError(stderr);
    }

    [Fact]
    public void UpdateSwitchesAtOnceWhenTheStateHasExitedAndWaitsWhenNot()
    {
        a.next = b;
        PlayerLoop.RunFrame(0f);
        Assert.Equal((b, a), (machine.ActiveState(), machine.LastState()));
        b.next = a;
        // b refuses one exit check, so the next frame keeps b active and the frame after that
        // switches to a.
        b.exitFrames = 1;
        PlayerLoop.RunFrame(0f);
        Assert.Same(b, machine.ActiveState());
        int updates = b.calls.Count(c => c == "Update");
        PlayerLoop.RunFrame(0f);
        Assert.Equal((a, b), (machine.ActiveState(), machine.LastState()));
        // b's Update count is unchanged across the switching frame, so the pending switch happens
        // before b would update again.
        Assert.Equal(updates, b.calls.Count(c => c == "Update"));
    }

    [Fact]
    public void SetStateSwitchesAtOnceOrWaitsForExited()
    {
        machine.SetState(b, false);
        Assert.Equal((b, a), (machine.ActiveState(), machine.LastState()));
        // With wait true, the switch is held until b reports exited on the next frame.
        machine.SetState(a, true);
        Assert.Same(b, machine.ActiveState());
        PlayerLoop.RunFrame(0f);
        Assert.Equal((a, b), (machine.ActiveState(), machine.LastState()));
    }

    [Fact]
    public void EnterAndExitInvokeTheStateEvents()
    {
        var log = new List<string>();
        a.events.onExitState.AddListener(() => log.Add("a exit"));
        b.events.onEnterState.AddListener(() => log.Add("b enter"));
        machine.SetState(b, false);
        Assert.Equal(new[] { "a exit", "b enter" }, log);
    }

    [Fact]
    public void FrameAndPhysicsMessagesReachTheActiveState()
    {
        a.calls.Clear();
        PlayerLoop.RunFrame(0f);
        machine.gameObject.SendMessage("OnTriggerEnter", new Collider());
        machine.gameObject.SendMessage("OnCollisionExit2D", new Collision2D());
        // One frame delivers FixedUpdate, Update and LateUpdate in that order, and the sent
        // physics messages follow.
        Assert.Equal(new[] { "FixedUpdate", "Update", "LateUpdate", "OnTriggerEnter", "OnCollisionExit2D" }, a.calls);
    }

    [Fact]
    public void ErrorsAreLoggedForNoStateToSetAndNoActiveState()
    {
        machine.SetState(null, false);
        Assert.Same(a, machine.ActiveState());
        Assert.Contains("No state to set.", errors.ToString());
        // A Machine with no start logs the missing-state error when its frame runs, and is
        // destroyed at the end of that frame.
        Object.Destroy(new GameObject("Empty").AddComponent<Machine>().gameObject);
        PlayerLoop.RunFrame(0f);
        Assert.Contains("No active state. Did you set it?", errors.ToString());
    }
}
