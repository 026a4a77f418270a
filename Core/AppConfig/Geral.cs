using System.Collections.Generic;

namespace Core.AppConfig
{
    /// <summary>
    /// Bancos de dados oferecidos na configuração e o selecionado.
    /// </summary>
    public class Geral : ConfigSecao
    {
        public List<string> Database { get; set; } = new List<string> { "salao" };
        public string SelectedDatabase { get; set; } = "salao";
    }
}
