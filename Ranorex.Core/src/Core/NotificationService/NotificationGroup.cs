/*
 * Base for notification groups whose identity is the Name alone. Groups with the same name are
 * equal whatever their description or concrete type, and the hash code follows the name.
 */
using System;

namespace Ranorex.Core.NotificationService
{
    internal abstract class NotificationGroup : IEquatable<NotificationGroup>
    {
        public string Name { get; }
        public string Description { get; }

        protected NotificationGroup(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public bool Equals(NotificationGroup other)
        {
            return Name == other?.Name;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as NotificationGroup);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
