// Stand-in for Google Play Games' client configuration: a builder that keeps the invitation and
// turn-based match delegates the game registers. Nothing here calls them: no invitation or match arrives.
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);

    public class PlayGamesClientConfiguration
    {
        public InvitationReceivedDelegate InvitationDelegate { get; private set; }
        public MatchDelegate MatchDelegate { get; private set; }

        PlayGamesClientConfiguration(Builder builder)
        {
            InvitationDelegate = builder.InvitationDelegate;
            MatchDelegate = builder.MatchDelegate;
        }

        public class Builder
        {
            internal InvitationReceivedDelegate InvitationDelegate;
            internal MatchDelegate MatchDelegate;

            public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate)
            {
                InvitationDelegate = invitationDelegate;
                return this;
            }

            public Builder WithMatchDelegate(MatchDelegate matchDelegate)
            {
                MatchDelegate = matchDelegate;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }
}
