/*
 * Pairs a notification definition id with a settable enabled flag.
 */
using System;

namespace Ranorex.Contracts.Core.NotificationService
{
    public class NotificationDefinitionData
    {
        public Guid Id { get; set; }
        public bool Enabled { get; set; }
    }
}
