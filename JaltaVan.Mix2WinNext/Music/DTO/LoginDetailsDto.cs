namespace JaltaVan.Mix2WinNext.Music.DTO
{
    /// <summary>
    /// The answer of the online server to a login.
    /// </summary>
    public class LoginDetailsDto
    {
        public bool LoginSucceed { get; set; }

        /// <summary>
        /// 0 when the server sends no InstallId.
        /// </summary>
        public long InstallId { get; set; }

        public string ErrorMessage { get; set; }
    }
}
