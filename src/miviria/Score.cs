/*
 * JSON request body for SendScore, pairing a score with its user.
 */
namespace miviria
{
    public class Score
    {
        public int score;
        public User user;
    }
}
