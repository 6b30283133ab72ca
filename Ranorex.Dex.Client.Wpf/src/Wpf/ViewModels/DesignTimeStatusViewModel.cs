/*
 * Supplies fixed sample data in the shape of a status view model: a title, a long message, an
 * exception, error details and six actions whose commands do nothing. The getters build new
 * objects on every read. Type is never assigned here, so it stays at StatusType's default value.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Common.Mvvm;
using Ranorex.Dex.Client.ViewModels;
using StatusType = Ranorex.Dex.Client.ViewModels.StatusViewModel.StatusType;

namespace Ranorex.Dex.Client.Wpf.ViewModels
{
    public sealed class DesignTimeStatusViewModel
    {
        public StatusType Type { get; private set; }
        public string Title = "My Title";
        public Readable Message
        {
            get
            {
                return new Readable("This is the status description." +
                                    "Add some text to check what happens when we have a quite long text. Will the view be able to handle this? Who knows?");
            }
        }

        public Opt<Exception> Exception
        {
            get
            {
                // Wraps a new exception instance in an Opt on every read.
                return Opt.From<Exception>(new Exception("This is an exception."));
            }
        }

        public string ErrorDetails
        {
            get
            {
                return "Long and detailed error description.";
            }
        }

        public IEnumerable<INamedCommand> Actions
        {
            get
            {
                // The list is exposed as IEnumerable<INamedCommand> through covariance. Every
                // command's action is an empty lambda.
                return new List<NamedDelegateCommand>
                {
                    new NamedDelegateCommand(new Name("Action1"), () => { }),
                    new NamedDelegateCommand(new Name("Action2"), () => { }),
                    new NamedDelegateCommand(new Name("Action3"), () => { }),
                    new NamedDelegateCommand(new Name("Action4"), () => { }),
                    new NamedDelegateCommand(new Name("Action5"), () => { }),
                    new NamedDelegateCommand(new Name("Action6"), () => { })
                };
            }
        }
    }
}
