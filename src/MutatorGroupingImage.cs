/*
 * Stretches a grouping image past its button's edges by marginSize units so that neighbouring
 * images in a group meet. Each call sets an absolute offset, so repeated calls do not make the
 * image grow.
 */
using UnityEngine;
using UnityEngine.UI;


public class MutatorGroupingImage : MonoBehaviour {

    Image mImage;
    Image image {
        get {
            if (mImage == null) {
                mImage = GetComponent<Image>();
            }
            return mImage;
        }
    }

    int marginSize = 8;

    /// <summary>
    /// A one-item group keeps both edges, as it has no neighbour to reach.
    /// </summary>
    public void SetAsStartOfGroup(int groupSize) {
        if (groupSize > 1) {
            image.rectTransform.offsetMax = new Vector2(marginSize, image.rectTransform.offsetMax.y);
        }
    }
    public void SetAsMiddleOfGroup() {
        image.rectTransform.offsetMin = new Vector2(-marginSize, image.rectTransform.offsetMin.y);
        image.rectTransform.offsetMax = new Vector2(marginSize, image.rectTransform.offsetMax.y);
    }
    public void SetAsEndOfGroup() {
        image.rectTransform.offsetMin = new Vector2(-marginSize, image.rectTransform.offsetMin.y);
    }
}
