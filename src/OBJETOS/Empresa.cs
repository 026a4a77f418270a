/*
 * Plain data holder for a company record: numeric id, two names, logo location, cnpj and address,
 * with no behavior.
 */
namespace Main.OBJETOS
{
    public class Empresa
    {
        public long id { get; set; }
        public string razao_social { get; set; }
        public string nome_fantasia { get; set; }
        public string url_logo { get; set; }
        public string cnpj { get; set; }
        public string endereco { get; set; }
    }
}
