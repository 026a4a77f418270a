/*
 * Plain data record for a city, linked to its state by estado_id.
 */
namespace Main.OBJETOS
{
    public class Cidade
    {
        public long id { get; set; }
        public long estado_id { get; set; }
        public string nome { get; set; }
    }
}
