// Evenements aleatoires du parc, tires avec Random.Range(0, 3)
public enum EventType
{
    WATER = 0,
    SKY = 1,
    METEO = 2,
    NONE = -1
}
