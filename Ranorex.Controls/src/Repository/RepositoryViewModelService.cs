using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Ranorex.Controls.Repository
{
	/// <summary>
	/// Keeps one <see cref="RepositoryViewModel"/> per repository id, shared by every repository editor that shows
	/// that repository, so that editors of the same repository see the same changes and undo history.
	/// </summary>
	internal sealed class RepositoryViewModelService
	{
		private static readonly RepositoryViewModelService instance = new RepositoryViewModelService();

		private readonly Dictionary<Guid, RepositoryViewModel> viewModels = new Dictionary<Guid, RepositoryViewModel>();
		private readonly Dictionary<RepositoryViewModel, HashSet<object>> users = new Dictionary<RepositoryViewModel, HashSet<object>>();

		/// <summary>
		/// The service of the process.
		/// </summary>
		public static RepositoryViewModelService Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// The id of the repository in <paramref name="fileName"/> (read from <paramref name="stream"/> when given),
		/// <see cref="Guid.Empty"/> when the file holds none.
		/// </summary>
		public static Guid ResolveRepoId(string fileName, Stream stream = null)
		{
			var position = stream != null && stream.CanSeek ? stream.Position : -1;
			try
			{
				using (var reader = stream != null
					       ? XmlReader.Create(stream, new XmlReaderSettings { CloseInput = false })
					       : XmlReader.Create(fileName))
				{
					if (reader.MoveToContent() == XmlNodeType.Element)
					{
						Guid id;
						if (Guid.TryParse(reader.GetAttribute("id"), out id))
							return id;
					}
				}
			}
			catch (XmlException)
			{
			}
			finally
			{
				if (position >= 0)
					stream.Position = position;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// The view model registered for <paramref name="repoId"/>, else the one <paramref name="create"/> gives,
		/// registered now; <paramref name="user"/> is counted as a user of it.
		/// </summary>
		public RepositoryViewModel GetOrRegisterViewModel(Guid repoId, object user, Func<RepositoryViewModel> create)
		{
			lock (viewModels)
			{
				RepositoryViewModel viewModel;
				if (!viewModels.TryGetValue(repoId, out viewModel))
				{
					viewModel = create();
					viewModels[repoId] = viewModel;
				}
				AddUser(viewModel, user);
				return viewModel;
			}
		}

		/// <summary>
		/// Whether a view model is registered for <paramref name="repoId"/>; if so, <paramref name="user"/> is counted
		/// as a user of it.
		/// </summary>
		public bool TryGetViewModel(Guid repoId, object user, out RepositoryViewModel viewModel)
		{
			lock (viewModels)
			{
				if (!viewModels.TryGetValue(repoId, out viewModel))
					return false;
				AddUser(viewModel, user);
				return true;
			}
		}

		/// <summary>
		/// Registers <paramref name="viewModel"/> under its repository's id unless one is registered there.
		/// </summary>
		public void EnsureViewModelIsRegistered(RepositoryViewModel viewModel, object user)
		{
			if (viewModel == null)
				return;
			lock (viewModels)
			{
				var id = viewModel.Repository.Id;
				if (!viewModels.ContainsKey(id))
					viewModels[id] = viewModel;
				AddUser(viewModel, user);
			}
		}

		/// <summary>
		/// <paramref name="user"/> no longer uses <paramref name="viewModel"/>; the last user's leaving removes it.
		/// </summary>
		public void DeregisterViewModel(RepositoryViewModel viewModel, object user)
		{
			if (viewModel == null)
				return;
			lock (viewModels)
			{
				HashSet<object> set;
				if (users.TryGetValue(viewModel, out set))
				{
					set.Remove(user);
					if (set.Count > 0)
						return;
					users.Remove(viewModel);
				}
				var id = viewModel.Repository.Id;
				RepositoryViewModel registered;
				if (viewModels.TryGetValue(id, out registered) && ReferenceEquals(registered, viewModel))
					viewModels.Remove(id);
			}
		}

		private void AddUser(RepositoryViewModel viewModel, object user)
		{
			HashSet<object> set;
			if (!users.TryGetValue(viewModel, out set))
			{
				set = new HashSet<object>();
				users[viewModel] = set;
			}
			set.Add(user);
		}
	}
}
