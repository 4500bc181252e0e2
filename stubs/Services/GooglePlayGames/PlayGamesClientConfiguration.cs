// Stand-in for Google Play Games' client configuration: a builder that takes the invitation and
// turn-based match delegates the game registers. No invitation or match arrives, so they are not kept.
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);

    public class PlayGamesClientConfiguration
    {
        PlayGamesClientConfiguration()
        {
        }

        public class Builder
        {
            public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate)
            {
                return this;
            }

            public Builder WithMatchDelegate(MatchDelegate matchDelegate)
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
