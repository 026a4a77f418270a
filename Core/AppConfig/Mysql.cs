namespace Core.AppConfig
{
    /// <summary>
    /// Conexão com o servidor MySQL. isCliente: o computador só acessa um servidor de outra
    /// máquina e não tenta iniciar um servidor local.
    /// </summary>
    public class Mysql : ConfigSecao
    {
        public string server { get; set; } = "localhost";
        public string uid { get; set; } = "root";
        public string password { get; set; } = "";
        public string database { get; set; } = "salao";
        public bool isCliente { get; set; } = false;
    }
}
