using System.Collections.Generic;
using UnityEngine;
using peldador.Utils;
using peldador.Cydevex.Sorting;

namespace peldador.Cydevex.Sorting
{
    // This class is an entry point to sort grottos stuff in this regular order:
    // - Game objects must have specific orders in relation to each other. We shouldn't
    // know what the game objects will call at design time so we put the responsibility
    // in the child.
    // - Child objects that forward theirs sorting order orders draw theirs sorting order too.
    // - A bunch of logically related objects.
    // - Only GameObjects without parent entry the sorting order the same as theirs child. (It
    // could be the case that a child should have abosolute sorting order).
    // - We don't have a number where all GameObject should respect as an orderInLayer. This objects
    // sort themselves though the Transform position: the more the z position is far from the camera,
    // the smaller is the sorting order and therefore, the more they will appear in the backgroung.
    public class OrderInLayerSorter : MonoBehaviour
    {
        public static OrderInLayerSorter Instance
        {
            get;
            private set;
        }

        public bool Draw = false;
        [SerializeField]
        private bool SortNow;
        public int OverflowOffset = 0; // To the top. Useful for dinamically created grottes.

        void Awake()
        {
            // Set before Sort so code called during sorting can already use Instance.
            Instance = this;

            Sort();
        }

        public void Sort()
        {
            var relativeSorters = new List<SortOthersRelatively>();
            var sortingCopyists = new List<CopySorting>();

            // Only root objects are walked, each with all of its children including inactive ones.
            // A root with ManualSorting is skipped entirely.
            FindObjectsOfType<GameObject>().Where(obj => obj.transform.parent == null).Where(obj => obj.GetComponent<ManualSorting>() == null).ForEach(delegate(GameObject gameObj)
            {
                gameObj.GetComponentsInChildren<Renderer>(true).ForEach(delegate(Renderer renderer)
                {
                    if (renderer.gameObject.GetComponent<AlwaysOnTopSorting>() != null)
                    {
                        SortAlwaysOnTop(renderer);

                        return;
                    }

                    // A renderer tilted near 90 degrees on X lies flat and is sorted by Y, unless
                    // it has ForceVerticalSorting. ForceHorizontalSorting forces Y sorting at any
                    // angle.
                    if ((renderer.transform.rotation.eulerAngles.x.Aproximate(90, 1f) && renderer.gameObject.GetComponent<ForceVerticalSorting>() == null) ||
                        renderer.gameObject.GetComponent<ForceHorizontalSorting>() != null)
                    {
                        SortHorizontal(renderer);
                    }
                    else
                    {
                        SortVertical(renderer);
                    }
                });

                relativeSorters.AddRange(gameObj.GetComponentsInChildren<SortOthersRelatively>());

                sortingCopyists.AddRange(gameObj.GetComponentsInChildren<CopySorting>());
            });

            // Relative sorters run only after every renderer has its base order. Copies run last
            // so they pick up those adjustments.
            relativeSorters.ForEach(delegate(SortOthersRelatively relativeSorter) { relativeSorter.SortOthers(); });

            sortingCopyists.ForEach(delegate(CopySorting sortingCopyist) { sortingCopyist.CopySortNow(); });
        }

        public void SortHorizontal(Renderer renderer)
        {
            // The bigger the sorting is, the more it will appear in the foreground of the sorting layer.
            renderer.sortingOrder = Mathf.RoundToInt(renderer.transform.position.y) - 32700;
        }

        public void SortVertical(Renderer renderer)
        {
            // The bigger the sorting is, the more it will appear in the foreground of the sorting layer.
            var sortingOrder = -Mathf.RoundToInt(renderer.transform.position.z * 10) + OverflowOffset * 10;
            // Z is taken in tenths, and each OverflowOffset step adds 10 before scaling by
            // 32600/32767. For z = 5 and offset 0: -50 * 32600 / 32767 = -49, since integer
            // division truncates.
            renderer.sortingOrder = sortingOrder * 32600 / short.MaxValue;
        }

        public static void SortAlwaysOnTop(Renderer renderer)
        {
            // 32767 is the largest value sortingOrder can hold.
            renderer.sortingOrder = short.MaxValue;
        }

        void OnValidate()
        {
            // Inspector toggle. Ticking SortNow runs a full sort from the editor and then clears
            // itself.
            if (SortNow)
            {
                SortNow = false;
                Sort();
            }
        }
    }
}
