/*
 * Clipboard contract for vignette graph nodes. Copy takes nodes together with their positions.
 * Paste and Duplicate each work through a data controller and return a paste result, and
 * HasPasteData reports whether anything is stored.
 */
using UnityEngine;
using LanleVan.Vignette;
using System.Collections.Generic;
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.Utility;
using LanleVan.Vignette.Editors.Data;
using LanleVan.Framework;

namespace LanleVan.Vignette.VignettitorCore 
{
    public interface IVignetteClipboard
    {
        void DrawClipboardPreview();
        bool HasPasteData();

        void Copy(List<VignetteNode> nodes, List<Vector2> positions);
        VignettePasteResult Paste(VignettitorDataController dataController);
        VignettePasteResult Duplicate(List<VignetteNode> nodes, List<Vector2> positions, VignettitorDataController dataController);
    }
}
