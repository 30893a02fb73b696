using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Solveria.Addon
{
    /// <summary>
    /// Runs actions on Revit's thread through one ExternalEvent: Raise queues and returns (the action gets a transaction),
    /// Raise&lt;T&gt;/RaiseSync wait (the action opens its own transactions).
    /// On Revit's thread with a known application (inside a handler or an event context) they run at once.
    /// </summary>
    public static class RevitEvent
    {
        private class Handler : IExternalEventHandler
        {
            public void Execute(UIApplication app)
            {
                using (StartEventContext(app))
                {
                    while (true)
                    {
                        Action<UIApplication> action;
                        lock (queue)
                        {
                            if (queue.Count == 0) return;
                            action = queue.Dequeue();
                        }
                        action(app);
                    }
                }
            }

            public string GetName() => "Solveria.RevitEvent";
        }

        private class Context : IDisposable
        {
            private readonly UIApplication previous = context;
            public Context(UIApplication app) { context = app; }
            public void Dispose() { context = previous; }
        }

        private static readonly Queue<Action<UIApplication>> queue = new Queue<Action<UIApplication>>();
        private static ExternalEvent externalEvent;
        [ThreadStatic] private static UIApplication context;

        /// <summary>Creates the external event; call it in a valid API context on Revit's thread (add-in start).</summary>
        internal static void Init()
        {
            if (externalEvent != null) return;
            externalEvent = ExternalEvent.Create(new Handler());
        }

        /// <summary>Within the returned scope (same thread) the Raise methods run at once with app.</summary>
        public static IDisposable StartEventContext(UIApplication app) => new Context(app);

        public static void Raise(Action<UIApplication> action)
        {
            if (context != null)
            {
                action(context);
                return;
            }
            Enqueue(app =>
            {
                try { InTransaction(app, action); }
                catch (Exception ex) { Console.WriteLine("RevitEvent: " + ex); }
            });
        }

        /// <summary>
        /// A queued action may change the active document (a catalogue request deleting elements), so it runs in a
        /// transaction of its own; committing one that changed nothing leaves no trace.
        /// </summary>
        private static void InTransaction(UIApplication app, Action<UIApplication> action)
        {
            Document doc = app.ActiveUIDocument?.Document;
            if (doc == null || doc.IsModifiable)
            {
                action(app);
                return;
            }
            using (var t = new Transaction(doc, "SolveRia - catalogue request"))
            {
                t.Start();
                action(app);
                t.Commit();
            }
        }

        public static void Raise<T>(Func<UIApplication, T> func, out T result)
        {
            T value = default(T);
            RaiseSync(app => value = func(app));
            result = value;
        }

        public static void RaiseSync(Action<UIApplication> action)
        {
            if (context != null)
            {
                action(context);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(app =>
                {
                    try { action(app); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static void Enqueue(Action<UIApplication> action)
        {
            lock (queue) queue.Enqueue(action);
            externalEvent.Raise();
        }
    }
}
