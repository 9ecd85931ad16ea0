using UnityEngine;

/// <summary>
/// Turns real aircraft figures into in-game values. Each upgraded stat is base + level ×
/// upgradeStep × base, with the level clamped to 0..upgradeLevelsCount. For example, speed level 2
/// with step 0.05 on 2500 km/h gives 2500 + 250 = 2750.
/// </summary>
public class JetConfigurator : MonoBehaviour
{
    [SerializeField] private string jetName;
    [SerializeField] private bool haveLoop; //наличие сложного маневра (оставлено было на случай, если петля будет нанесена на объекты уровня!)
    [SerializeField] private bool haveFlares; //наличие контрмер для обмана пусковых установок
    private JetUpgrades upgrades;

    [Tooltip("Максимальная скорость в км/ч. Будет преобразована ко внутриигровым сбалансированным значениями согласно формулам. Ожидаются значения, близкие к реальным.")]
    [SerializeField] 
    private int maxSpeedKmh = 2500;
    [Tooltip("Минимальная скорость в км/ч. Будет преобразована ко внутриигровым сбалансированным значениями. Обычно устанавливается значение ~ 10% от максимальной.")]
    [SerializeField] 
    private int minSpeedKmh = 250;
    [Tooltip("Среднее ускорение в g (~10 м/c^2). Будет преобразовано ко внутриигровым сбалансированным значениями. Ожидаются значения, близкие к реальным.")]
    [SerializeField] 
    private float aceleration = 4.0f;
    [Tooltip("Замедление в g (~10 м/c^2). Будет преобразовано ко внутриигровым сбалансированным значениями. Стоит подбирать эмпирически, в зависимости от остальных значений, например, 30% от ускорения.")]
    [SerializeField] 
    private float deceleration = 3.0f;
    [Tooltip("Манёвренность, скорость изменения положения по вертикали в игровых метрах в секунду. Подбирать эмпирически.")]
    [SerializeField] 
    private float mobilityVert = 5.0f;
    [Tooltip("Манёвренность, скорость изменения положения по горизонтали в игровых метрах в секунду. Подбирать эмпирически.")]
    [SerializeField] 
    private float mobilityHor = 5.0f;


    [Tooltip("Количество уровней улучшений.")]
    [SerializeField, Range(0,5)] 
    private int upgradeLevelsCount = 3;
    [Tooltip("Шаг улучшения.")]
    [SerializeField, Range(0,0.2f)] 
    private float upgradeStep = 0.05f;

    
    //Данный класс отдаёт абсолютные значения для геймплея, конвертируя реальные параметры самолёта в игровой дизайн и баланс
    
    
    
    
    #region SetUpgrades

    public void SetJetUpgrades(JetUpgrades upgrades)
    {
        // May be left null, in which case every getter returns base values with no bonus.
        this.upgrades = upgrades;
    }

    #endregion

    #region SpeedConversion

    public int GetMaxSpeedKmh() //получить максимальную скорость в км/ч
    {
        if (upgrades != null)
        {
            // The clamp caps the bonus at upgradeLevelsCount levels. The int cast drops any
            // fractional km/h.
            return maxSpeedKmh + (int)(Mathf.Clamp(upgrades.speedLevel, 0, upgradeLevelsCount) * upgradeStep * maxSpeedKmh);
        }
        return maxSpeedKmh;
    }

    public int GetBasicMaxSpeedKmh() //получить базовую максимальную скорость
    {
        return maxSpeedKmh;
    }

    public int GetSpeedUpgradeBonusKmh() //получить бонус от улучшений в значении скорости
    {
        if (upgrades != null)
        {
            return (int) (Mathf.Clamp(upgrades.speedLevel, 0, upgradeLevelsCount) * upgradeStep * maxSpeedKmh);
        }
        return 0;
    }
    
    public int GetSpeedUpgradeBonusPercent() //получить бонус от улучшений в процентном выражении скорости
    {
        if (upgrades != null)
        {
            // For example, level 3 with step 0.05 gives (int)15.0 = 15 percent.
            return (int) (Mathf.Clamp(upgrades.speedLevel, 0, upgradeLevelsCount) * upgradeStep * 100);
        }
        return 0;
    }
    
    public int GetControlUpgradeBonusPercent() //получить бонус от улучшений в процентном выражении маневренности
    {
        if (upgrades != null)
        {
            return (int) (Mathf.Clamp(upgrades.controlLevel, 0, upgradeLevelsCount) * upgradeStep * 100);
        }
        return 0;
    }
    
    public int GetAcelerationUpgradeBonusPercent() //получить бонус от улучшений в процентном выражении ускорения
    {
        if (upgrades != null)
        {
            return (int) (Mathf.Clamp(upgrades.acelerationLevel, 0, upgradeLevelsCount) * upgradeStep * 100);
        }
        return 0;
    }
    
    public bool CanUpgradeSpeed() //проверка, можно ли улучшить скорость
    {
        if (upgrades != null)
        {
            return upgrades.speedLevel < upgradeLevelsCount;
        }
        // With no upgrades assigned, upgrading counts as allowed.
        return true;
    }
    
    public bool CanUpgradeControl() //проверка, можно ли улучшить маневренность
    {
        if (upgrades != null)
        {
            return upgrades.controlLevel < upgradeLevelsCount;
        }
        return true;
    }
    
    public bool CanUpgradeAceleration() //проверка, можно ли улучшить ускорение
    {
        if (upgrades != null)
        {
            return upgrades.acelerationLevel < upgradeLevelsCount;
        }
        return true;
    }

    public float GetMaxSpeedUnitPerSeconds() //получить игровые метры в секунду для максимальной скорости;
    {
        return KmhToUnitPerSeconds(GetMaxSpeedKmh());
    }

    /// <summary>
    /// The minimum speed takes no upgrade bonus.
    /// </summary>
    public int GetMinSpeedKmh() //получить минимальную скорость в км/ч
    {
        return minSpeedKmh;
    }

    public float GetMinSpeedUnitPerSeconds() //получить минимальную скорость в игровых метрах в секунду
    {
        return KmhToUnitPerSeconds(GetMinSpeedKmh());
    }

    #endregion

    #region AcelerationConversion

    public float GetAcelerationG() //получить ускорение в гравитационной системе G
    {
        if (upgrades != null)
        {
            return aceleration + Mathf.Clamp(upgrades.acelerationLevel, 0, upgradeLevelsCount) * upgradeStep * aceleration;
        }
        return aceleration;
    }

    public float GetAcelerationUnitPerQuadSeconds() //получить ускорение в квадратных секундах
    {
        return GtoUnitPerQuadSeconds(GetAcelerationG());
    }
    
    /// <summary>
    /// Deceleration takes no upgrade bonus, unlike acceleration.
    /// </summary>
    public float GetDecelerationG() //получить замедление в гравитационной системе G
    {
        return deceleration;
    }

    public float GetDecelerationUnitPerQuadSeconds() //получить замедление в квадратных секундах
    {
        return GtoUnitPerQuadSeconds(GetDecelerationG());
    }
    
    public float GetMobilityVert() //получить маневенность по вертикали в м/с
    {
        if (upgrades != null)
        {
            return mobilityVert + Mathf.Clamp(upgrades.controlLevel, 0, upgradeLevelsCount) * upgradeStep * mobilityVert;
        }
        return mobilityVert;
    }
    
    public float GetMobilityHor() //получить маневенность по горизонтали в м/с
    {
        if (upgrades != null)
        {
            return mobilityHor + Mathf.Clamp(upgrades.controlLevel, 0, upgradeLevelsCount) * upgradeStep * mobilityHor;
        }
        return mobilityHor;
    }

    #endregion

    #region Transitions

    public float KmhToUnitPerSeconds(int kmh)
    {
        // 10 km/h equals one game unit per second, so 2500 km/h gives 250.
        return kmh / 10.0f;
    }

    public int UnitPerSecondsToKmh(float ups)
    {
        // Truncates toward zero, so a round trip from km/h can lose up to 9 km/h.
        return (int) (ups * 10);
    }

    public float GtoUnitPerQuadSeconds(float g)
    {
        // 1 g equals 5 units/s², so 4 g gives 20.
        return g * 5f;
    }

    public float UnitPerQuadSecondsToG(float ups2)
    {
        return ups2 / 5.0f;
    }

    public float UnitToKm(float unit)
    {
        // 360 units per km matches the speed scale: 1 unit/s is 10 km/h, so one hour covers 3600
        // units = 10 km.
        return unit / 360.0f;
    }

    #endregion
    
    #region Bools

    public bool HaveLoop()
    {
        return haveLoop;
    }

    public bool HaveFlares()
    {
        return haveFlares;
    }

    #endregion
}
