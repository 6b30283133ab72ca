/*
 * Describes a change to an event subscription as two flag bits and applies it by calling remove
 * and add actions in a fixed order. Add sets both bits, Remove sets only the remove bit, and
 * AddNoImplicitRemove sets only the add bit.
 */
namespace Ranorex.Plugin.Mobile.Utils
{
    using System;

    internal sealed class EventOperation
    {
        public static readonly EventOperation Add = new EventOperation(AddFlag | RemoveFlag);
        public static readonly EventOperation Remove = new EventOperation(RemoveFlag);
        public static readonly EventOperation AddNoImplicitRemove = new EventOperation(AddFlag);

        private const int AddFlag = 0b01;
        private const int RemoveFlag = 0b10;
        // ReSharper disable once UnusedMember.Local
        private const int AddAndRemoveFlags = AddFlag | RemoveFlag;

        private readonly int OperationFlags;

        private EventOperation(int value)
        {
            this.OperationFlags = value;
        }

        public bool DoAdd => (this.OperationFlags & EventOperation.AddFlag) == EventOperation.AddFlag;

        public bool DoRemove => (this.OperationFlags & EventOperation.RemoveFlag) == EventOperation.RemoveFlag;

        /// <summary>
        /// When both bits are set, remove runs before add; for example, Add (0b11) calls remove and
        /// then add.
        /// </summary>
        public void Do(Action remove, Action add)
        {
            if (this.DoRemove)
            {
                remove();
            }

            if (this.DoAdd)
            {
                add();
            }
        }

        /// <summary>
        /// Maps the flags back to a field name; 0b11 falls to the default branch and yields "Add".
        /// </summary>
        public override string ToString()
        {
            switch (this.OperationFlags)
            {
                case EventOperation.RemoveFlag:
                    return nameof(EventOperation.Remove);
                case EventOperation.AddFlag:
                    return nameof(EventOperation.AddNoImplicitRemove);
                default:
                    return nameof(EventOperation.Add);
            }
        }
    }
}
