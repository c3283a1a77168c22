/*
 * Exercises the singleton Facade's mediator registry and its notification dispatch using a logging
 * Listener. Each test starts from Facade.Clear in the constructor, because the instance is shared.
 * The cases are delivery only to mediators that list the name, in registration order; replacement
 * by name and removal; and a mediator registered during a dispatch waiting for the next
 * notification.
 */
using System.Collections.Generic;
using TalbevikCor.MVC.Core;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;
using Xunit;

[Collection("Facade")]
public class FacadeTests
{
    /// <summary>
    /// Records each handled notification as name:notification=data in a shared list, then runs
    /// OnHandle so a test can act in the middle of a dispatch.
    /// </summary>
    private class Listener : IMediator
    {
        private readonly string[] interests;
        private readonly List<string> log;
        public System.Action<Notification> OnHandle;

        public Listener(string name, List<string> log, params string[] interests)
        {
            mediatorName = name;
            this.log = log;
            this.interests = interests;
        }

        public string mediatorName { get; set; }
        public string[] listNotificationInterests() => interests;
        public void HandleNotification(Notification notification)
        {
            log.Add(mediatorName + ":" + notification.name + "=" + notification.data);
            OnHandle?.Invoke(notification);
        }
        public void SendNotification(string name, object data) => Facade.instance.SendNotification(name, data);
    }

    /// <summary>
    /// xUnit builds the class anew for each test, so this clears registrations left over from the
    /// previous test.
    /// </summary>
    public FacadeTests() => Facade.Clear();

    [Fact]
    public void NotificationsReachOnlyInterestedMediatorsInRegistrationOrder()
    {
        var log = new List<string>();
        Facade.instance.RegisterMediator(new Listener("b", log, "tick"));
        Facade.instance.RegisterMediator(new Listener("a", log, "tick", "tock"));
        Facade.instance.RegisterMediator(new Listener("c", log, "tock"));

        Facade.instance.SendNotification("tick", 1);

        // c never lists tick, and a hears it once although it lists two names; b comes first
        // because it registered first.
        Assert.Equal(new[] { "b:tick=1", "a:tick=1" }, log);
    }

    [Fact]
    public void ASecondMediatorOfTheSameNameReplacesTheFirstAndRemovedOnesHearNothing()
    {
        var log = new List<string>();
        Facade.instance.RegisterMediator(new Listener("row", log, "redraw"));
        var second = new Listener("row", log, "redraw");
        // The second "row" replaces the first, so only one log line follows the send.
        Facade.instance.RegisterMediator(second);
        Facade.instance.SendNotification("redraw", "x");
        Assert.Equal(new[] { "row:redraw=x" }, log);
        // RetrieveMediator returns the replacement, not the first instance.
        Assert.Same(second, Facade.instance.RetrieveMediator("row"));

        Assert.Same(second, Facade.instance.RemoveMediator("row"));
        Facade.instance.SendNotification("redraw", "y");
        // The log still holds one line, so the removed mediator heard nothing.
        Assert.Single(log);
    }

    [Fact]
    public void AMediatorRegisteredWhileHandlingOnlyHearsTheNextNotification()
    {
        var log = new List<string>();
        var first = new Listener("first", log, "open");
        // Registers "late" while "open" is being dispatched to first.
        first.OnHandle = n => Facade.instance.RegisterMediator(new Listener("late", log, "open"));
        Facade.instance.RegisterMediator(first);

        Facade.instance.SendNotification("open", 1);
        // late is missing here: the dispatch works on the mediators present when it started.
        Assert.Equal(new[] { "first:open=1" }, log);
        Facade.instance.SendNotification("open", 2);
        // On the next send both hear it, in registration order.
        Assert.Equal(new[] { "first:open=1", "first:open=2", "late:open=2" }, log);
    }
}
