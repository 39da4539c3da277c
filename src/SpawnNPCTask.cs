/*
 * A task that creates one NPC character synchronously when started. It places the character,
 * registers it with NPCManager and, when a Leader is given, attaches it to that leader's
 * subordinate group. It then marks its request complete and reports the new character ID through
 * CreatedEvent.
 */
using UnityEngine;
using System;

class SpawnNPCTask : Base.Task
	{
		
		public Action<int> CreatedEvent = null;

		public CharacterSetting Setting = null;

		public Vector3 Position = Vector3.zero;

		public Quaternion Rotation = Quaternion.identity;

		public Character Leader = null;

		public CharacterAsyncRequest _loadAsyncRequest = null;

		public SpawnNPCTask()
		{
		}

		public override void Start ()
		{
			base.Start ();
			Spawn ();
		}

		public override void Update ()
		{
			if (!_start) {
				return;
			}

			if (_loadAsyncRequest != null && Request.IsDone == false) {
				Request.Progress = _loadAsyncRequest.Progress;
			}
		}

		public void Spawn()
		{
			int characterID = CharacterManager.Instance.CreateCharacter (Setting);
			var character = CharacterManager.Instance.GetCharacter (characterID);

			// The agent component is off while position and rotation are set, and it is turned
			// back on afterwards.
			character.ThisAgent.enabled = false;
			character.ThisTransform.position = Position;
			character.ThisTransform.rotation = Rotation;
			character.ThisAgent.enabled = true;

			NPCManager.Instance.SpawnNPC (character);
			if (Leader != null) {
				Leader.SubordinateGroup.Attach (character);
			}
			character.Play ();

			// The request is marked done before CreatedEvent fires, so a handler sees a finished
			// request.
			Request.Progress = 1.0f;
			Request.IsDone = true;
			if (CreatedEvent != null) {
				CreatedEvent (characterID);
			}
		}
}
