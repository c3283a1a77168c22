/*
 * A tutorial step configured by chained calls. onBegin, onUpdate and onFinished store the
 * callbacks that Prepare, Update and MarkDone invoke, and Add collects transactions. Sealed copies
 * them into the array that transactions returns, so it must follow the last Add; until then
 * transactions is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialTransactionButtonClick:TutorialTransaction
{
    
}
public class TutorialStepFullEvent:TutorialStep
{
    private Action onFinishedCallback;
    private Action onBeginCallback;
    private Action onUpdateCallback;
    private TutorialTransaction[] m_transactions;
    private List<TutorialTransaction> transactionslist;
    public override TutorialTransaction[] transactions { get { return m_transactions; } }
    public TutorialStepFullEvent onFinished(Action finish)
    {
        onFinishedCallback = finish;
        return this;
    }
    public TutorialStepFullEvent onBegin(Action beginCallback)
    {
        onBeginCallback = beginCallback;
        return this;
    }

    public TutorialStepFullEvent onUpdate(Action updateCallback)
    {
        onUpdateCallback = updateCallback;
        return this;
    }
    public TutorialStepFullEvent Add(TutorialTransaction transaction)
    {
        if (transactionslist == null)
            transactionslist = new List<TutorialTransaction>();
        transactionslist.Add(transaction);
        return this;
    }
    public void Sealed()
    {
        // Takes a snapshot: an Add after this is not seen until Sealed runs again. With no prior
        // Add the list is still null.
        m_transactions = transactionslist.ToArray();
    }
    internal override void MarkDone()
    {
        onFinishedCallback?.Invoke();
    }
    internal override void Prepare()
    {
        onBeginCallback?.Invoke();
    }

    internal override void Update()
    {
        onUpdateCallback?.Invoke();
    }
}
