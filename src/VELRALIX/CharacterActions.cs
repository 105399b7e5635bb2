using UnityEngine;

namespace VELRALIX
{
    /// <summary>
    /// The player's actions on VELRALIX_Player.ii.FocusedObject, started from the actions popup, the inventory and
    /// the input handler. Each starts the object's module for it; an object without it gets a warning.
    /// </summary>
    public static class CharacterActions
    {
        public static void Examine()
        {
            ExecuteModule<Examinable>();
        }

        public static void Use()
        {
            ExecuteModule<Usable>();
        }

        public static void OpenClose()
        {
            ExecuteModule<Openable>();
        }

        public static void Exit()
        {
            ExecuteModule<VELRALIX.Exit>();
        }

        public static void Take()
        {
            ExecuteModule<Item>();
        }

        public static void Talk()
        {
            Actor actor = VELRALIX_Player.ii.FocusedObject.GetComponent<Actor>();
            if (actor == null)
            {
                Debug.LogWarning(VELRALIX_Player.ii.FocusedObject.Name + " is not an Actor. Nobody to talk to!");
                return;
            }
            actor.Greet();
        }

        /// <summary>
        /// The selected inventory item runs its action: a taken Item combines with the focused object.
        /// </summary>
        public static void Combine()
        {
            Item item = VELRALIX_Player.ii.SelectedInventoryObject;
            if (item == null)
            {
                Debug.LogWarning("No inventory object selected to combine. Aborting!");
                return;
            }
            item.Execute();
        }

        static void ExecuteModule<T>() where T : Actions
        {
            InteractiveObject focused = VELRALIX_Player.ii.FocusedObject;
            T module = focused.GetComponent<T>();
            if (module == null)
            {
                Debug.LogWarning(focused.Name + " has no " + typeof(T).Name + " module. Aborting!");
                return;
            }
            module.Execute();
        }
    }
}
