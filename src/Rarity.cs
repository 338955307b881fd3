// Rarete des decorations : revenu par jour de 1, 3 ou 5 pieces
public enum Rarity
{
    COMMON,
    MEDIUM,
    LUXURY
}
