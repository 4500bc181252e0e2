// Stand-in for Google Play Games' multiplayer types: an invitation with its kind, and a turn-based match.
// The game only compares an invitation's kind and prints a match; none arrives here.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
        public enum InvType
        {
            RealTime,
            TurnBased,
        }

        public InvType InvitationType { get; private set; }
        public string InvitationId { get; private set; }

        public override string ToString()
        {
            return "Invitation " + InvitationId + " (" + InvitationType + ")";
        }
    }

    public class TurnBasedMatch
    {
        public string MatchId { get; private set; }

        public override string ToString()
        {
            return "TurnBasedMatch " + MatchId;
        }
    }
}
