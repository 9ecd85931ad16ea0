using UnityEngine;

/// <summary>
/// Immutable; both values are fixed by the constructor.
/// </summary>
public class AerobaticDescription
{ //класс описателя сложного манёвра. хранит в себе вид сложного манёвра и его время исполнения/длительность
    public AerobaticDescription(Aerobatics aerobatic, float time)
    {
        this.aerobatic = aerobatic;
        this.time = time;
    }

    public Aerobatics aerobatic { get; private set; } //какой манёвр?
    
    public float time { get; private set; } //на сколько секунд затяжной манёвр - и сколько он проходит в среднем, если одиночный
}
