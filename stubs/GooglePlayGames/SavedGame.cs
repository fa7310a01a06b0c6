// Stand-in for the Google Play Games saved-games API (GooglePlayGames.BasicApi.SavedGame): slots live in
// memory while the engine runs (the game only reads its slot); opening needs a signed-in player, else
// AuthenticationError. Reading a slot never written gives null data. The picker UI selects the first slot.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success = 1, AuthenticationError = -3, BadInputError = -4 }

	public enum SelectUIStatus { SavedGameSelected = 1 }

	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	public interface ISavedGameMetadata
	{
		string Description { get; }
	}

	public struct SavedGameMetadataUpdate
	{
		public struct Builder
		{
			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
	}

	class SavedSlot : ISavedGameMetadata
	{
		public string Filename;
		public byte[] Data;

		public string Description
		{
			// Returns the file name, not a description; CommitUpdate here ignores the metadata
			// update, so no description or playtime is ever stored.
			get { return Filename; }
		}
	}

	class SavedGameClient : ISavedGameClient
	{
		internal bool signedIn;
		readonly Dictionary<string, SavedSlot> slots = new Dictionary<string, SavedSlot>();

		/// <summary>
		/// Unlike Play Games, which answers later, this stub calls back before returning and
		/// ignores source and resolutionStrategy, since nothing here can conflict.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!signedIn)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			SavedSlot slot;
			if (!slots.TryGetValue(filename, out slot))
				slots[filename] = slot = new SavedSlot { Filename = filename };
			Debug.Log("[PlayGames] saved game " + filename + " opened");
			callback(SavedGameRequestStatus.Success, slot);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			SavedSlot slot = metadata as SavedSlot;
			if (slot == null)
			{
				completedCallback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			Debug.Log("[PlayGames] saved game " + slot.Filename + " read: " + (slot.Data == null ? "never written" : slot.Data.Length + " bytes"));
			completedCallback(SavedGameRequestStatus.Success, slot.Data);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedSlot slot = metadata as SavedSlot;
			if (slot == null)
			{
				callback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			slot.Data = updatedBinaryData;
			Debug.Log("[PlayGames] saved game " + slot.Filename + " written: " + updatedBinaryData.Length + " bytes");
			callback(SavedGameRequestStatus.Success, slot);
		}

		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			// No picker is shown: the stub takes the first stored slot, or a new unnamed slot that
			// is not kept.
			SavedSlot slot = slots.Values.FirstOrDefault() ?? new SavedSlot { Filename = "" };
			Debug.Log("[PlayGames] save picker \"" + uiTitle + "\": selected " + (slot.Filename == "" ? "a new save" : slot.Filename));
			callback(SelectUIStatus.SavedGameSelected, slot);
		}
	}
}
