// DECHET : dechet qui baisse la satisfaction, TRESOR : de l'argent, BOUTEILLE : un message
public enum DebrisType
{
    DECHET,
    TRESOR,
    BOUTEILLE
}
