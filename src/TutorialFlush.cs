/*
 * A small state machine over tutorial steps. Add registers steps and makes the first one current.
 * Run checks the current step's transactions in order and moves to the Next of the first whose
 * condition is OK. On a move the old step is marked done and the next is prepared, or the tutorial
 * finishes when Next is null. Without a move, the current step gets Update.
 */
using System.Collections;
using System.Collections.Generic;

public class TutorialCondition
{
    public bool OK { get; }
}

public class TutorialFlush
{
    private TutorialStep current;
    private IList<TutorialStep> steps;
    public TutorialFlush()
    {
        steps = new List<TutorialStep>();
    }
    public T Add<T>(T obj) where T : TutorialStep
    {
        if (current == null)
        {
            current = obj;
        }
        steps.Add(obj);
        return obj;
    }

    private void Begin()
    {
    }
    private void Run()
    {
        if (current == null)
        {
            Begin();
            return;
        }
        // The first satisfied transaction wins; later ones are not checked in this call.
        foreach (var transaction in current.transactions)
        {
            if (transaction.condition.OK)
            {
                current.MarkDone();
                current = transaction.Next;
                if (current != null)
                {
                    current.Prepare();
                }
                else
                {
                    TutorialFinished();
                }
                return;
            }
        }
        current.Update();
    }

    private void TutorialFinished()
    {

    }
}
public class TutorialStep
{
    internal virtual void MarkDone()
    {

    }
    internal virtual void Prepare()
    {

    }
    internal virtual void Update()
    {

    }
    public virtual TutorialTransaction[] transactions { get; }
}
public class TutorialTransaction
{
    public TutorialCondition condition;
    public TutorialStep Next;
}
