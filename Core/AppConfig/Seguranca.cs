namespace Core.AppConfig
{
    /// <summary>
    /// UtilizaLogin: abre a tela de login antes do menu principal.
    /// </summary>
    public class Seguranca : ConfigSecao
    {
        public bool UtilizaLogin { get; set; } = true;
    }
}
