/*
 * JSON user payload; CreateUser fills email and firstName, SendScore only login.
 */
namespace miviria
{
    public class User
    {
        public string email;
        public string firstName;
        public string login;
    }
}
