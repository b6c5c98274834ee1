/*
 * Adds the sender's name and avatar to a gift message when the gift carries a sender id. Init on
 * the base class must run before Start, because FetchGiftInfo reads Gift right away.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Social;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.Addons.Xmas.UI.PopUps
{
    public class FriendGiftMessageView : GiftMessageView
    {
        [EditorAssigned]
        [SerializeField]
        protected Text sender;

        [EditorAssigned]
        [SerializeField]
        protected Image avatar;

        [Inject]
        public AvatarLoader AvatarLoader { get; set; }

        protected override void Start()
        {
            base.Start();
            FetchGiftInfo();
        }

        private async void FetchGiftInfo()
        {
            if (string.IsNullOrEmpty(Gift.SenderId))
            {
                // With no sender id, the name and avatar are left as they were set in the editor.
                return;
            }

            sender.text = Gift.SenderName;
            var avatarSprite = await AvatarLoader.GetAvatarAsync(Gift.SocialNetwork, Gift.SenderId);
            // The view may have been destroyed while the avatar loaded, for example by Hide. A
            // destroyed Unity object tests false here, so the sprite is then skipped.
            if (avatar)
            {
                avatar.sprite = avatarSprite;
            }
        }
    }
}
