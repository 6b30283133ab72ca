/*
 * Wraps one remote agent view model and manages its creation, error display and retry. The
 * constructor starts creation at once on the thread pool through a stored closure, and RetryCreate
 * reruns that same closure after disposing the old agent. Errors from creation, and those the
 * agent's ApiState reports later, go through TrySetLastError. That method fills ErrorText and
 * ErrorDetail and marks connection failures as creation errors. Confirming an error through
 * ErrorOk, or an error reset raised by the agent, clears the state and triggers a retry only when
 * creation had failed.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;

using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Common.Util.Notepad;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Components.Network;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.Localization;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    internal sealed class AgentContainerViewModel : Client.ViewModels.ViewModel, IAgentContainerViewModel
    {
        private IAgentViewModel agent;
        private bool isCreating;
        private bool createError;
        private bool inErrorState;
        private string errorText;
        private string errorDetail;
        private string connectionUri;
        /// <summary>
        /// This closure captures the creator and the URI passed to the constructor, so retries
        /// rebuild the agent the same way.
        /// </summary>
        private readonly Func<Task> createAgentWithConstructorParamsAsync;
        /// <summary>
        /// Keeps the last name read from the agent's data, so the display name survives after the
        /// agent is disposed.
        /// </summary>
        private string lastKnownName;

        public IAgentViewModel Agent
        {
            get { return agent; }
            set { SetProperty(ref agent, value); }
        }

        public bool IsCreating
        {
            get { return isCreating; }
            set { SetProperty(ref isCreating, value); }
        }

        public bool CreateError
        {
            get { return createError; }
            // Both error flags refresh CommandErrorOk's executable state whenever they change.
            set { SetProperty(ref createError, value); (CommandErrorOk as DelegateCommand).RaiseCanExecuteChanged(); }
        }

        public bool InErrorState
        {
            get { return inErrorState; }
            set { SetProperty(ref inErrorState, value); (CommandErrorOk as DelegateCommand).RaiseCanExecuteChanged(); }
        }

        // The text displayed under the agent ("Failed to connect to remote agent")
        public string ErrorText
        {
            get { return errorText; }
            set { SetProperty(ref errorText, value); }
        }

        // The text displayed in the detail window when the details button is hit ("Failed to connect to remote agent: <detail text>")
        public string ErrorDetail
        {
            get { return errorDetail; }
            set { SetProperty(ref errorDetail, value); }
        }

        public string ConnectionUri
        {
            get { return connectionUri; }
            set { SetProperty(ref connectionUri, value); }
        }

        public string DisplayName
        {
            get { return GetBestDisplayName(); }
        }

        public ICommand CommandErrorOk { get; }
        public ICommand CommandErrorDetails { get; }

        public AgentContainerViewModel(Func<Uri, Task<IAgentViewModel>> asyncAgentViewModelCreator, Uri uri)
        {
            ConnectionUri = uri.ToString();
            CommandErrorOk = new DelegateCommand(ErrorOk);
            CommandErrorDetails = new DelegateCommand(ShowErrorDetails);
            createAgentWithConstructorParamsAsync = async () => await CreateAgentAsync(asyncAgentViewModelCreator, uri);
            // Creation starts immediately and is not awaited, so the instance exists before its
            // agent does, with IsCreating showing the progress.
            Task.Run(createAgentWithConstructorParamsAsync);
        }

        /// <summary>
        /// Prefers the live agent's name and caches it. If no agent data is present it falls back
        /// to the cached name, and otherwise derives a name from the connection URI.
        /// </summary>
        private string GetBestDisplayName()
        {
            var data = agent?.Data;
            if (data != null)
            {
                string newName = data.DisplayName.Value;
                lastKnownName = newName;
                return newName;
            }

            if (lastKnownName != null)
            {
                return lastKnownName;
            }

            return NetworkEndpointInfo.GetDisplayNameFromApiUrl(new Uri(ConnectionUri));
        }

        /// <summary>
        /// Dismisses the visible error. A retry follows only when the failure happened during
        /// creation, not for runtime errors of a working agent.
        /// </summary>
        private void ErrorOk()
        {
            InErrorState = false;
            if (CreateError)
            {
                RetryCreate();
            }
        }

        /// <summary>
        /// Sets IsCreating before the delay so the view shows progress during the two-second wait.
        /// </summary>
        private void RetryCreate()
        {
            IsCreating = true;
            CreateError = false;
            TryDisposeAgent();
            Task.Run(async () =>
            {
                // Sleep a bit before retry, just to debounce this thing.
                await Task.Delay(2000);

                await createAgentWithConstructorParamsAsync();
            });
        }

        private void ShowErrorDetails()
        {
            var e = new NetworkEndpointInfo(ConnectionUri);
            NotepadHelper.ShowMessage(ErrorDetail, e.DisplayName);
        }

        /// <summary>
        /// Bound to the agent's OnErrorReset event, so an error reset reported by the agent behaves
        /// like the user pressing OK.
        /// </summary>
        private void ClearError(object s, EventArgs e)
        {
            ErrorOk();
        }

        private async Task CreateAgentAsync(Func<Uri, Task<IAgentViewModel>> asyncAgentViewModelCreator, Uri uri)
        {
            try
            {
                CreateError = false;
                IsCreating = true;
                // This writes the field, not the property, so no change notification fires until
                // the finally block.
                agent = await asyncAgentViewModelCreator(uri);
                // An agent that comes back already failed is treated as a creation failure by
                // rethrowing its most recent error.
                if (agent.ApiState.InErrorState)
                {
                    throw agent.ApiState.Errors.Last();
                }

                // The handlers are attached only after a successful creation. TryDisposeAgent
                // detaches OnErrorReset again.
                agent.ApiState.OnErrorReset += ClearError;
                agent.ApiState.OnError = e => TrySetLastError(e);
            }
            catch (Exception e)
            {
                // Marking this as a creation error lets a later ErrorOk trigger a retry.
                CreateError = true;
                TrySetLastError(e);
            }
            finally
            {
                IsCreating = false;

                // make sure to notify of the change to avoid the view overriding the initial client title request
                OnPropertyChanged(nameof(Agent));
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        /// <summary>
        /// Any exception raised while building the error text still leaves the view in an error
        /// state, showing that exception's message.
        /// </summary>
        private void TrySetLastError(Exception e)
        {
            try
            {
                SetLastError(e);
            }
            catch (Exception exceptionException)
            {
                InErrorState = true;
                ErrorText = exceptionException.Message;
                RanorexLog.BackgroundTasks.Failed(exceptionException, nameof(SetLastError));
            }
        }

        /// <summary>
        /// The displayed text is chosen in order, and later matches override earlier ones. A
        /// WebException with ConnectFailure status, for example, disposes the agent, sets
        /// CreateError and ends as the failed-to-connect text.
        /// </summary>
        private void SetLastError(Exception e)
        {
            InErrorState = true;
            ErrorDetail = PrintException(e, new StringBuilder()).ToString();
            var errorText = AgentViews.SetLastErrorUnexpectedError;
            if (e is InvalidOperationException)
            {
                errorText = AgentViews.SetLastErrorEncounteredErrorOnAgent;
            }

            // The inner exception is checked too, so wrapped connection failures are still
            // detected.
            if (IsConnectionFailure(e) || IsConnectionFailure(e?.InnerException))
            {
                TryDisposeAgent();
                CreateError = true;
            }

            // The exception type is matched by name, so any type whose name contains this text
            // qualifies.
            if (CreateError || e.GetType().Name.Contains("ConnectionSetupException"))
            {
                errorText = AgentViews.SetLastErrorFailedToConnectToAgent;
            }

            if (e is VersionIncompatibleException)
            {
                errorText = e.Message;
            }

            // A single inner exception is unwrapped and handled recursively, so its text wins and
            // this call returns early. With several inner exceptions, the full aggregate string
            // replaces the detail.
            if (e is AggregateException)
            {
                var ae = (AggregateException)e;
                if (ae.InnerExceptions.Count == 1)
                {
                    SetLastError(ae.InnerExceptions[0]);
                    return;
                }
                ErrorDetail = ae.ToString();
            }

            // Prefixes the agent's display name, giving text such as "<name>: <error text>".
            ErrorText = string.Format("{0}: {1}", DisplayName, errorText);
        }

        /// <summary>
        /// Returns false for null, and for anything other than a WebException whose status is
        /// ConnectFailure.
        /// </summary>
        private static bool IsConnectionFailure(Exception e)
        {
            return !(e is null) && (e as System.Net.WebException)?.Status == System.Net.WebExceptionStatus.ConnectFailure;
        }

        /// <summary>
        /// Disposal errors are logged instead of thrown, so error handling and retries can
        /// continue.
        /// </summary>
        private void TryDisposeAgent()
        {
            try
            {
                if (Agent != null)
                {
                    lock (Agent)
                    {
                        Agent.ApiState.OnErrorReset -= ClearError;
                        Agent.Dispose();
                        Agent = null;
                    }
                }
            }
            catch (Exception e)
            {
                RanorexLog.BackgroundTasks.Failed(e, nameof(TryDisposeAgent));
            }
        }

        /// <summary>
        /// Appends each message with its stack trace, outermost first, then recurses through inner
        /// exceptions. The same builder is returned so it can be chained.
        /// </summary>
        private StringBuilder PrintException(Exception e, StringBuilder b)
        {
            b.AppendLine(e.Message + e.StackTrace?.ToString());
            if (e.InnerException != null)
            {
                PrintException(e.InnerException, b);
            }
            return b;
        }
    }
}
