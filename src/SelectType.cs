/*
 * Selects which outfit slot a menu choice writes: Out writes the outer cloth path, and any other
 * value writes the inner one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public enum SelectType { Out, Innter }
