using System.Threading.Tasks;

namespace CryptoPortal.Photon
{
    public interface IAuthorizationService
    {
        /// <summary>
        /// Вход пользователя; возвращает его альт-код.
        /// </summary>
        Task<string> Login(string login, string password);

        /// <summary>
        /// Действующий токен доступа (истёкший обновляется по refresh token).
        /// </summary>
        Task<string> GetAccessTokenAsync();
    }
}
