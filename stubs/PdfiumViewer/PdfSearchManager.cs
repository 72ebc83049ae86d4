// Stands in for the PdfiumViewer library: text search over a renderer's document, with the matches highlighted.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace PdfiumViewer
{
    /// <summary>A rectangle on a page, in PDF points; X/Y is its lower-left corner.</summary>
    public struct PdfRectangle
    {
        public PdfRectangle(int page, RectangleF bounds)
        {
            Page = page;
            Bounds = bounds;
        }

        public int Page { get; }

        public RectangleF Bounds { get; }
    }

    public class PdfMatch
    {
        public PdfMatch(int page, IList<PdfRectangle> bounds)
        {
            Page = page;
            Bounds = bounds;
        }

        public int Page { get; }

        /// <summary>One rectangle per line the match covers.</summary>
        public IList<PdfRectangle> Bounds { get; }
    }

    public class PdfMatches : ReadOnlyCollection<PdfMatch>
    {
        public PdfMatches(IList<PdfMatch> matches)
            : base(matches)
        {
        }
    }

    public class PdfSearchManager
    {
        private static readonly Color MatchColor = Color.FromArgb(90, Color.Yellow);
        private static readonly Color CurrentColor = Color.FromArgb(110, Color.OrangeRed);

        private readonly PdfRenderer _renderer;
        private readonly List<PdfMarker[]> _markers = new List<PdfMarker[]>();
        private int _current = -1;

        /// <summary>The matches of the last Search.</summary>
        public PdfMatches _matches = new PdfMatches(new PdfMatch[0]);

        /// <summary>The bounds of each match of the last Search.</summary>
        public List<IList<PdfRectangle>> _bounds = new List<IList<PdfRectangle>>();

        public PdfSearchManager(PdfRenderer renderer)
        {
            _renderer = renderer ?? throw new ArgumentNullException(nameof(renderer));
        }

        public bool MatchCase { get; set; }

        public bool MatchWholeWord { get; set; }

        /// <summary>Finds every match in the document and highlights them; false when there is none.</summary>
        public bool Search(string text)
        {
            _renderer.Markers.Clear();
            _markers.Clear();
            _current = -1;
            IPdfDocument document = _renderer.Document;
            _matches = document == null || string.IsNullOrEmpty(text) ? new PdfMatches(new PdfMatch[0]) : document.Search(text, MatchCase, MatchWholeWord);
            _bounds = _matches.Select(m => m.Bounds).ToList();
            foreach (IList<PdfRectangle> bounds in _bounds)
            {
                PdfMarker[] markers = bounds.Select(b => new PdfMarker(b.Page, b.Bounds, MatchColor)).ToArray();
                _markers.Add(markers);
                foreach (PdfMarker marker in markers)
                    _renderer.Markers.Add(marker);
            }
            return _matches.Count > 0;
        }

        /// <summary>Goes to the next (or previous) match; false when run past the last (first) one, the next call starts over.</summary>
        public bool FindNext(bool forward)
        {
            if (_matches.Count == 0)
                return false;
            int next = _current < 0 && !forward ? _matches.Count - 1 : _current + (forward ? 1 : -1);
            bool found = next >= 0 && next < _matches.Count;
            _current = found ? next : -1;
            for (int i = 0; i < _markers.Count; i++)
            {
                foreach (PdfMarker marker in _markers[i])
                    marker.Color = i == _current ? CurrentColor : MatchColor;
            }
            if (found && _bounds[_current].Count > 0)
                _renderer.ScrollIntoView(_bounds[_current][0]);
            _renderer.Invalidate();
            return found;
        }
    }
}
