/*
 * Parameterless delegate command that also carries a Name, so it can be exposed through
 * INamedCommand.
 */
using System;
using Ranorex.Common.Types;

namespace Ranorex.Dex.Client.Common.Mvvm
{
    public class NamedDelegateCommand : DelegateCommand, INamedCommand
    {
        public NamedDelegateCommand(Name name, Action execute) : base(execute)
        {
            Name = name;
        }

        public Name Name { get; }
    }
}
