/*
 * Shows a non-negative integer as a centred row of pooled digit sprites. SetValue grows or shrinks
 * the row to the number of digits, drawing objects from the pool or returning them to it. It then
 * sets each digit's sprite, shrinks the scale for longer numbers, and spaces the digits one scale
 * apart around the centre.
 */
using System.Collections.Generic;
using UnityEngine;

public class NumberCtrl : MonoBehaviour
{
    public NumberSpriteSource source;

    private List<GameObject> digits;

    private void RemoveDigit(GameObject digitObj)
    {
        // The digit is detached before it goes back to the pool, so a pooled object is never left
        // under this number.
        digitObj.transform.SetParent(null);
        PoolCtrl.Instance.ReleaseObject(digitObj);
        digits.Remove(digitObj);
    }

    public void SetValue(int value)
    {
        if (digits == null)
        {
            digits = new List<GameObject>();
        }

        string valueStr = value.ToString();
        while (digits.Count != valueStr.Length)
        {
            if (digits.Count > valueStr.Length)
            {
                // Extra digits are taken from the end of the list, which keeps the earlier objects
                // in place.
                RemoveDigit(digits[digits.Count - 1]);
            }
            else
            {
                var digitObj = PoolCtrl.Instance.GetObject(EntityType.Digit);
                digits.Add(digitObj);
                digitObj.transform.SetParent(transform, false);
            }
        }

        float scale;
        int length = value.ToString().Length;
        if (length <= 2)
        {
            scale = 0.21f;
        }
        else if (length == 3)
        {
            scale = 0.19f;
        }
        else if (length == 4)
        {
            scale = 0.18f;
        }
        else if (length == 5)
        {
            scale = 0.16f;
        }
        else
        {
            scale = 0.14f;
        }

        for (int i = 0; i < digits.Count; i++)
        {
            // Each character is parsed as one digit from 0 to 9, so the value must not be
            // negative.
            int number = int.Parse(valueStr[i].ToString());
            digits[i].GetComponent<SpriteRenderer>().sprite = source.Get(number);
            digits[i].transform.localScale = new Vector3(scale, scale, 1.0f);
            // Offsets are centred on zero. For 123 at scale 0.19 the x positions are -0.19, 0 and
            // 0.19.
            digits[i].transform.localPosition =
                new Vector3(-digits.Count * scale / 2 + scale / 2 + i * scale, 0.0f, 0.0f);
        }
    }

    /// <summary>
    /// Returns every digit to the pool. It does nothing if SetValue has never been called.
    /// </summary>
    public void ClearValue()
    {
        while (digits != null && digits.Count > 0)
        {
            RemoveDigit(digits[digits.Count - 1]);
        }
    }
}
