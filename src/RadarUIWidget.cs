/*
 * OnInitialize keeps the game mode cast to SurvivalGameMode (null in any other mode) and the child
 * Text. IsAvailable is true only when that cast worked, and Update then rebuilds the whole text
 * every frame from the mode's two lists.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the enemies and missiles round the player in Survival: bearing from the jet's nose
/// (degrees, clockwise) and distance in units.
/// </summary>
public class RadarUIWidget : AbstractGameModeUIWidget
{
    private SurvivalGameMode survival;
    private Text text;

    protected override bool IsAvailable()
    {
        return survival != null;
    }

    protected override void OnInitialize()
    {
        survival = gameMode as SurvivalGameMode;
        text = GetComponentInChildren<Text>(true);
    }

    private void Update()
    {
        // Until the enemies list exists nothing is written, so the text keeps whatever it showed
        // before.
        if (survival == null || survival.enemies == null)
        {
            return;
        }
        var builder = new StringBuilder();
        builder.Append("Enemies " + survival.enemies.Count + ", missiles " + survival.missiles.Count);
        Transform player = survival.GetPlayerJetController().transform;
        AppendContacts(builder, "Enemy", survival.enemies, player);
        AppendContacts(builder, "Missile", survival.missiles, player);
        text.text = builder.ToString();
    }

    private static void AppendContacts(StringBuilder builder, string kind, List<GameObject> contacts, Transform player)
    {
        foreach (var contact in contacts)
        {
            Vector3 offset = contact.transform.position - player.position;
            // The offset is projected on the jet's right and forward axes, so the angle is
            // measured from the nose and is positive to the right. Ten units right and ten ahead
            // gives Atan2(10, 10) = 45; straight left gives -90, which Repeat turns into 270.
            float bearing = Mathf.Atan2(Vector3.Dot(offset, player.right), Vector3.Dot(offset, player.forward)) * Mathf.Rad2Deg;
            // The distance is the full length of the offset, height included, even though the
            // bearing leaves out the up component.
            builder.Append("\n" + kind + " " + Mathf.Repeat(bearing, 360).ToString("0") + "° " + offset.magnitude.ToString("0"));
        }
    }
}
