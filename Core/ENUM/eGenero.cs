namespace Core.ENUM
{
    /// <summary>
    /// Gênero gramatical do nome citado numa mensagem: "salvo" / "salva".
    /// </summary>
    public enum eGenero
    {
        Masculino,
        Feminino
    }
}
