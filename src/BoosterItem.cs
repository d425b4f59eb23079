/*
 * Holds inspector references for one booster entry: config, price, icon, count.
 */
using UnityEngine;
using UnityEngine.UI;
using Configurations;
public class BoosterItem : MonoBehaviour {

	public Configurations.BoosterItem item;
    public Text price;
    public Image icon;
	public string desc;
    public Text count;

}
