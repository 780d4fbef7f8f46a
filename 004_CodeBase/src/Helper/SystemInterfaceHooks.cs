namespace CodeBase.Helper
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>Help attaching to system instances.</summary>
    public class SystemInterfaceHooks
    {
        /// <summary>Dictionary of actions waiting for system instances.</summary>
        private Dictionary<Type, Action> _attachSystemInstancesList;

        /// <summary>If the system instance is available, the action is immediately called,
        /// otherwise it is called when the interface becomes available.</summary>
        /// <param name="systemInterfaceType">The type of the real interface.</param>
        /// <param name="attachAction">An action that will attach something to (use) an interface.</param>
        public void Add(Type systemInterfaceType, Action attachAction)
        {
            // The availability check uses the interface's full name; when it is already available
            // the action runs at once and is never queued.
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(systemInterfaceType.FullName))
            {
                attachAction();
            }
            else
            {
                // The event handler is attached once, when the first action is queued, and is
                // never detached.
                if (this._attachSystemInstancesList == null)
                {
                    this._attachSystemInstancesList = new Dictionary<Type, Action>();
                    ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += this.OnSystemInstanceCreated;
                }

                // A second pending action for the same interface type is chained onto the first.
                Action pendingAction;
                this._attachSystemInstancesList.TryGetValue(systemInterfaceType, out pendingAction);
                this._attachSystemInstancesList[systemInterfaceType] = pendingAction + attachAction;
            }
        }

        /// <summary>Called when new system instance created.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event Params.</param>
        private void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            // Matches are gathered first and removed afterwards because the dictionary cannot
            // change while it is being enumerated.
            List<Type> removableTypes = new List<Type>();
            List<Action> addActions = new List<Action>();

            foreach (KeyValuePair<Type, Action> pair in this._attachSystemInstancesList)
            {
                Type systemInterfaceType = pair.Key;
                Action action = pair.Value;
                if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(systemInterfaceType.FullName))
                {
                    removableTypes.Add(systemInterfaceType);
                    addActions.Add(action);
                }
            }

            // Entries are removed before their actions run, so an action that raises another
            // SystemInstanceCreated event cannot run twice.
            foreach (Type systemInterfaceType in removableTypes)
            {
                this._attachSystemInstancesList.Remove(systemInterfaceType);
            }

            foreach (Action action in addActions)
            {
                action();
            }
        }
    }
}
