/*
 * A star's index is its GameObject name parsed as an integer. Hovering sends that index through
 * the parent StarContainer, and every star whose index is at most that value fills; for example,
 * count 4 fills star 3 but not star 5.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RateStar : MonoBehaviour, IPointerEnterHandler
{
    private int index { get { return Convert.ToInt32(name); } }
    private Image img { get { return GetComponent<Image>(); } }
    private StarContainer container { get { return transform.GetComponentInParent<StarContainer>(); } }

    public void OnPointerEnter(PointerEventData eventData)
    {
        container.OnStarClick(index);
    }

    public void UpdateState(int count)
    {
        img.fillCenter = index <= count;
    }
}
