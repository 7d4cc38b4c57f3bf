/*
 * Fills a scrollable license page. Initialize creates one licenseContent child per string from
 * OptionServerManager.GetLicenseTexts and records each child in Contens, whose count
 * OptionScrollSnap turns into its number of pages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Option
{
    public class OptionLicenseContent : MonoBehaviour, IOptionScrollSnapContent
    {
        [SerializeField]
        private GameObject licenseContent;

        private List<GameObject> contens = new List<GameObject> ();

        public List<GameObject> Contens
        {
            get
            {
                return this.contens;
            }
        }

        public IEnumerator Initialize()
        {
            var texts = OptionServerManager.GetLicenseTexts ();
            foreach(var text in texts)
            {
                // Each created child must carry a Text component to receive its string.
                var faq = gameObject.CreateAddChild (licenseContent, true);
                faq.GetComponent<Text>().text = text;
                contens.Add (faq);
            }
            yield break;
        }
    }
}
